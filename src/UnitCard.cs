/*
 * A draggable card in a hand slot. When it is dropped on the field, it takes objects from a pool
 * and activates them as units at offsets around the hit point. During a drag it switches between a
 * UI icon that follows the pointer and a 3D ghost placed by a camera raycast, changing whenever
 * the pointer enters or leaves a UI element. The drop path repeats the ghost's checks: points past
 * the spawn area's last z are clamped and cast again straight down, and only a layer 10 hit or a
 * skill slot spends the card. Cards also copy stats from database entries when merged, and they
 * slide with speed-based tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;



[RequireComponent(typeof(Image))]
public class UnitCard : MonoBehaviour
                       , IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool isDragMode;
    /// <summary>
    /// Number of units spawned per drop. Each index i reads genPositions[i], so genPositions must
    /// hold at least this many entries.
    /// </summary>
    public int unitAmount=1;
    public CardCategory myCardCategory;
    public int unitSizeLevel = 0;//1,2,3 (징병/레인저/기사) 
    public int cardLevelValue = 0;
    public int unitSlotColorNumber;//세트의 색상 뭐냐넘버.

    /// <summary>
    /// Offsets added to the drop point, one per spawned unit, in spawn order.
    /// </summary>
    public Vector3[] genPositions;
    public float Cost = 5F;
    public UnitPoolManager TargetPoolManager;


    public Image myImage;
    public Text myText;
    public RectTransform myTrf;
    /// <summary>
    /// Owning slot. It supplies the skill-slot flag and the color level lookup, removes this card
    /// on drop, and runs the merge check after each drag.
    /// </summary>
    [HideInInspector]
    public UnitCardSlot myCardSlot;
    [HideInInspector]
    public int cardSlotIndex;

    /// <summary>
    /// Grow tween of the current pulse, kept so that a new pulse can kill it.
    /// </summary>
    Tween Bigger;
    /// <summary>
    /// Copies identity and spawn data from a template card, but not isDragMode, isLock or the slot
    /// index. genPositions is shared by reference.
    /// </summary>
    public void CopyInformation(UnitCard willCopyCard)
    {
        this.unitSizeLevel = willCopyCard.unitSizeLevel;
        this.unitSlotColorNumber=willCopyCard.unitSlotColorNumber;
        this.myCardCategory = willCopyCard.myCardCategory;
        this.Cost = willCopyCard.Cost;
        unitAmount = willCopyCard.unitAmount;
        this.genPositions = willCopyCard.genPositions;
        TargetPoolManager = willCopyCard.TargetPoolManager;
        myImage.sprite = willCopyCard.myImage.sprite;
        // The level is read fresh from the owning slot's color info for the copied color, so
        // myCardSlot must already be set.
        this.cardLevelValue = this.myCardSlot.DB_DropCardDatas.colorContentsInfos[unitSlotColorNumber].Level;

        
    }

    public void UpGradeCard() {
        // Passes this card's color and unitSizeLevel + 1 to its category's slot data, then copies
        // the returned card over this one and pulses it.
        CopyInformation (Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)myCardCategory].DB_DropCardDatas.GetCardByIndexNumber(unitSlotColorNumber, unitSizeLevel + 1));
        MixPumping();
    }

    public void MixPumping() {
        if (Bigger != null)
        {
            Bigger.Kill();
        }
        // Grows to 1.2 over 0.2 s, then shrinks back to 1 over 0.1 s. Only the grow tween is
        // stored in Bigger.
        Bigger = this.myTrf.DOScale(Vector3.one * 1.2f, 0.2f).OnComplete(() => {
            this.myTrf.DOScale(Vector3.one , 0.1f);
        });
        
    }
    public bool isSameCard(UnitCard compareCard)
    {//샷건을 넣었을 때 샷건만 3개 가지고 있으면 true, 다른 모양이 섞여있거나, 샷건이 2개거나.. 합치기 실패임.
        // Compares only size level and color, and both cards must be out of drag; the category is
        // not compared.
        if ((this.unitSizeLevel == compareCard.unitSizeLevel) && (this.unitSlotColorNumber == compareCard.unitSlotColorNumber) && (!isDragMode)&&(!compareCard.isDragMode))
            return true;
        return false;
    }

    /////////Drag & Drop
    public bool onFields = false;
    /// <summary>
    /// Temporary icon, created when a drag starts and destroyed when it ends.
    /// </summary>
    private GameObject m_DraggingIcon;
    /// <summary>
    /// Plane the icon is projected onto: the card or the hovered RectTransform when dragOnSurfaces
    /// is set, otherwise the root canvas.
    /// </summary>
    private RectTransform m_DraggingPlane;

    /// <summary>
    /// Field mode hides the icon and shows the ghost; SetUIMode does the reverse. onFields records
    /// the current mode and picks the branch in OnDrag and OnEndDrag.
    /// </summary>
    void SetFieldsMode() {
        m_DraggingIcon.SetActive(false);
        TargetPoolManager.GhostObject.SetActive(true);
        onFields = true;
    }
    void SetUIMode() {
        m_DraggingIcon.SetActive(true);
        TargetPoolManager.GhostObject.SetActive(false);
        onFields = false;
    }

    public bool isLock = false;
    /// <summary>
    /// A locked card, the NotGaming state, or no Canvas among the parents refuses the drag. In
    /// those cases isDragMode stays false and no icon is made, so OnDrag and OnEndDrag find a null
    /// icon.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (isLock) { return; }
        if (Singleton<GameManager>.GetInstance.gameState == GameState.NotGaming) {
            return;
        }
        var canvas = FindInParents<Canvas>(gameObject);
        if (canvas == null)
            return;

        // We have clicked something that can be dragged.
        // What we want to do is create an icon for this.
        m_DraggingIcon = new GameObject("icon");
        // SetUIMode touches the icon, so it can only run after the icon exists. It also hides any
        // ghost left over from an earlier drag.
        SetUIMode();

        m_DraggingIcon.transform.SetParent(canvas.transform, false);
        // As the last sibling, the icon draws over the other children of the canvas.
        m_DraggingIcon.transform.SetAsLastSibling();

        var image = m_DraggingIcon.AddComponent<Image>();
        // The icon will be under the cursor.
        // We want it to be ignored by the event system.
        image.sprite = GetComponent<Image>().sprite;
        // Without this, the icon under the pointer would become pointerCurrentRaycast, and the
        // switch to field mode would never happen.
        image.raycastTarget = false;
        image.SetNativeSize();

        if (dragOnSurfaces)
            m_DraggingPlane = transform as RectTransform;
        else
            m_DraggingPlane = canvas.transform as RectTransform;

        // Skill cards do not show the spawn area; OnEndDrag hides it under the same check.
        if(myCardCategory!=CardCategory.Skill)
            Singleton<FiledObjectManager>.GetInstance.myGenArea.OnArea();

        isDragMode = true;
        // Places the icon at once, or the ghost if the pointer is already off UI, instead of
        // waiting for the first OnDrag.
        SetDraggedIconPosition(eventData);
    }
    /// <summary>
    /// Cleans up a drag that is cut short when the game leaves the playing state. It removes the
    /// icon, the spawn area and the ghost, and leaves isDragMode and onFields for OnEndDrag to
    /// reset.
    /// </summary>
    void DragOff() {
        if (m_DraggingIcon != null)
        {
            GameObject.Destroy(m_DraggingIcon);
        }
        Singleton<FiledObjectManager>.GetInstance.myGenArea.OffArea();
        TargetPoolManager.GhostObject.SetActive(false);
    }


    public void OnDrag(PointerEventData data)
    {
        if (Singleton<GameManager>.GetInstance.gameState == GameState.NotGaming)
        {
            DragOff();
            return;
        }
        // onFields picks the ghost path or the icon path, and either path can hand over to the
        // other within the same call.
        if (onFields)
        {
            SetDraggedGhostPosition(data);
        }
        else
        {
            if (m_DraggingIcon != null)
                SetDraggedIconPosition(data);
        }
    }

    private void SetDraggedGhostPosition(PointerEventData data)
    {
        // A UI object under the pointer means the drag has returned over the interface, so control
        // goes back to icon mode.
        var pointerCurentRaycast = data.pointerCurrentRaycast;

        if (pointerCurentRaycast.gameObject != null)
        {
            SetUIMode();
            SetDraggedIconPosition(data);
        }
        else
        {
            RaycastHit hitInfo;
            // The screen point is shifted by dragUpPosition before the cast. MakeUnit applies the
            // same shift, so the drop lands where the ghost was shown.
            Vector3 rayOrigin = Camera.main.ScreenPointToRay(data.position + Singleton<GameManager>.GetInstance.dragUpPosition).origin;
            if (Physics.Raycast(rayOrigin, Camera.main.ScreenPointToRay(data.position + Singleton<GameManager>.GetInstance.dragUpPosition).direction, out hitInfo))
            {

                

                Vector3 targetPoistion = hitInfo.point;
                if (!myCardSlot.isSkillSlot)
                {
                    // For cards outside skill slots, a hit beyond the spawn area's last z is
                    // clamped to that z and cast again downward. E.g. a hit at z 30 with a limit
                    // of 12 casts again from (x, 64, 12), keeping the ghost on the area's edge.
                    if (hitInfo.point.z > Singleton<FiledObjectManager>.GetInstance.myGenArea.GenAreaLastZposi())
                    {
                        targetPoistion.z = Singleton<FiledObjectManager>.GetInstance.myGenArea.GenAreaLastZposi();
                        SetDraggedGhostPositionOver(targetPoistion);
                        return;
                    }
                }
                if (myCardCategory == CardCategory.Skill)
                {
                    // Skill cards accept layers 10 and 13, other cards only layer 10, and a skill
                    // slot accepts any hit. A rejected hit hides the ghost, but it still moves to
                    // the point.
                    if ((hitInfo.collider.gameObject.layer == 10) || (hitInfo.collider.gameObject.layer == 13) || myCardSlot.isSkillSlot)
                    {
                        if (!TargetPoolManager.GhostObject.activeSelf)
                        {
                            TargetPoolManager.GhostObject.SetActive(true);
                        }
                    }
                    else
                    {
                        TargetPoolManager.GhostObject.SetActive(false);
                    }
                }
                else
                {
                    if ((hitInfo.collider.gameObject.layer == 10) || myCardSlot.isSkillSlot)
                    {
                        if (!TargetPoolManager.GhostObject.activeSelf)
                        {
                            TargetPoolManager.GhostObject.SetActive(true);
                        }
                    }
                    else
                    {
                        TargetPoolManager.GhostObject.SetActive(false);
                    }
                }

                TargetPoolManager.GhostObject.gameObject.transform.position = targetPoistion;
            }
            else
            {
                // With no collider under the ray, the ghost is hidden and keeps its last position.
                TargetPoolManager.GhostObject.SetActive(false);
            }

        }
    }

    private void SetDraggedGhostPositionOver(Vector3 dragTarget)
    {
        // Casts straight down from height 64 above the clamped point, then applies the same layer
        // rules as SetDraggedGhostPosition.
        dragTarget.y = 64F;
        RaycastHit hitInfo;
        if (Physics.Raycast(dragTarget,Vector3.down, out hitInfo))
        {
            Vector3 targetPoistion = hitInfo.point;
            if (myCardCategory == CardCategory.Skill)
            {
                if ((hitInfo.collider.gameObject.layer == 10) || (hitInfo.collider.gameObject.layer == 13) || myCardSlot.isSkillSlot)
                {
                    if (!TargetPoolManager.GhostObject.activeSelf)
                    {
                        TargetPoolManager.GhostObject.SetActive(true);
                    }
                }
                else
                {
                    TargetPoolManager.GhostObject.SetActive(false);
                }
            }
            else
            {
                if ((hitInfo.collider.gameObject.layer == 10) || myCardSlot.isSkillSlot)
                {
                    if (!TargetPoolManager.GhostObject.activeSelf)
                    {
                        TargetPoolManager.GhostObject.SetActive(true);
                    }
                }
                else
                {
                    TargetPoolManager.GhostObject.SetActive(false);
                }
            }

            TargetPoolManager.GhostObject.gameObject.transform.position = targetPoistion;
        }
        else
        {
            TargetPoolManager.GhostObject.SetActive(false);
        }
    }


    private void SetDraggedIconPosition(PointerEventData data)
    {
        var pointerCurentRaycast = data.pointerCurrentRaycast;

        // With no UI under the pointer the card has left the interface, so the code switches to
        // the ghost and places it instead.
        if (pointerCurentRaycast.gameObject == null)
        {
            SetFieldsMode();
            SetDraggedGhostPosition(data);
        }
        else
        {
            // With dragOnSurfaces, the plane follows whichever RectTransform is hovered, and the
            // icon takes that surface's rotation.
            if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
                m_DraggingPlane = data.pointerEnter.transform as RectTransform;

            Vector3 globalMousePos;
            // Returns false when the pointer's ray misses the plane; the icon then stays where it
            // was.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
            {
                m_DraggingIcon.transform.position = globalMousePos;
                m_DraggingIcon.transform.rotation = m_DraggingPlane.rotation;
            }
        }
    }

    public bool dragOnSurfaces = true;
    /// <summary>
    /// isDragMode is cleared before CardMixCheck, so isSameCard treats this card as idle from here
    /// on. A drop in field mode spawns units, and a drop over UI only removes the icon.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        isDragMode = false;

        if (Singleton<GameManager>.GetInstance.gameState == GameState.NotGaming)
        {
                    DragOff();
        }else
        if (onFields) {
            MakeUnit(eventData,unitAmount);
            GameObject.Destroy(m_DraggingIcon);
        }
        else
        {
            if (m_DraggingIcon != null)
                GameObject.Destroy(m_DraggingIcon);

        }
        if(myCardCategory!=CardCategory.Skill)
            Singleton<FiledObjectManager>.GetInstance.myGenArea.OffArea();
        onFields = false;
        // Runs at the end of every drag, including refused drags and drops that spawned nothing.
        this.myCardSlot.CardMixCheck(0);
    }

    /// <summary>
    /// Repeats the ghost's raycast and clamp with the final pointer position. On an accepted hit
    /// the card is removed from its slot before spawning, then n pooled units are activated. A
    /// rejected or missed hit leaves the card in its slot.
    /// </summary>
    void MakeUnit(PointerEventData data,int n)
    {
        RaycastHit hitInfo;
        Vector3 rayOrigin = Camera.main.ScreenPointToRay(data.position + Singleton<GameManager>.GetInstance.dragUpPosition).origin;
        if (Physics.Raycast(rayOrigin, Camera.main.ScreenPointToRay(data.position + Singleton<GameManager>.GetInstance.dragUpPosition).direction, out hitInfo))
        {
            Vector3 targetPoistion = hitInfo.point;
            // The same z clamp as the ghost, for cards outside skill slots.
            if (!myCardSlot.isSkillSlot) {
                if (hitInfo.point.z > Singleton<FiledObjectManager>.GetInstance.myGenArea.GenAreaLastZposi())
                {
                    targetPoistion.z = Singleton<FiledObjectManager>.GetInstance.myGenArea.GenAreaLastZposi();
                    MakeUnitOver(targetPoistion, n);
                    return;
                }
            }
            // For every category, only layer 10 or a skill slot spends the card here.
            if ((hitInfo.collider.gameObject.layer == 10)  ||myCardSlot.isSkillSlot ) 
            {
                // The ghost is hidden only for non-skill slots; in a skill slot it stays as it
                // was.
                if (!myCardSlot.isSkillSlot)
                {
                    TargetPoolManager.GhostObject.SetActive(false);
                }
                myCardSlot.RemoveUnitCard(this);

                for (int i = 0; i < n ; i++)
                {
                    Singleton<SoundManager>.GetInstance.setCardSound.Play();
                    UnitInfo unitInfo = TargetPoolManager.PopObject();
                    // Each unit goes to the hit point plus genPositions[i]; e.g. n = 3 uses
                    // offsets 0, 1 and 2. This passes true where MakeEnemyUnit passes false.
                    unitInfo.ActiveObject(targetPoistion
                        + genPositions[i],true);

                    // cardLevelValue is the color level captured by CopyInformation.
                    unitInfo.myAIUnit.SetLevel(cardLevelValue);
                }
                
            }
            else{
                TargetPoolManager.GhostObject.SetActive(false);
            }
        }
        else
        {
            TargetPoolManager.GhostObject.SetActive(false);
        }
    }
    void MakeUnitOver(Vector3 dragTarget, int n)
    {
        // The same downward cast from y 64 as SetDraggedGhostPositionOver, followed by MakeUnit's
        // spawn rules.
        dragTarget.y = 64F;
        RaycastHit hitInfo;
        if (Physics.Raycast(dragTarget, Vector3.down, out hitInfo))
        {
            Vector3 targetPoistion = hitInfo.point;
            if ((hitInfo.collider.gameObject.layer == 10) || myCardSlot.isSkillSlot)
            {
                if (!myCardSlot.isSkillSlot)
                {
                    TargetPoolManager.GhostObject.SetActive(false);
                }
                myCardSlot.RemoveUnitCard(this);

                for (int i = 0; i < n; i++)
                {
                    Singleton<SoundManager>.GetInstance.setCardSound.Play();
                    UnitInfo unitInfo = TargetPoolManager.PopObject();


                    unitInfo.ActiveObject(targetPoistion
                        + genPositions[i], true);
                    unitInfo.myAIUnit.SetLevel(cardLevelValue);
                }

            }
            else
            {
                TargetPoolManager.GhostObject.SetActive(false);
            }
        }
        else
        {
            TargetPoolManager.GhostObject.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns unitAmount units at a given point with a given level, using this card's pool and
    /// offsets. There are no drag checks, no slot removal and no sound.
    /// </summary>
    public void MakeEnemyUnit(Vector3 targetPosition,int targetLevel) {
        for (int i = 0; i < unitAmount; i++)
        {
            UnitInfo unitInfo = TargetPoolManager.PopObject();

            unitInfo.ActiveObject(targetPosition+ genPositions[i], false);

            unitInfo.myAIUnit.SetLevel(targetLevel);
        }
    }

    /// <summary>
    /// Checks go itself first, then walks up the transform chain and returns the first T found.
    /// Returns null when go is null or no ancestor has a T.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;

        T targetComp;
        targetComp = go.GetComponent<T>();

        if (targetComp != null)
            return targetComp;

        Transform parent = go.transform.parent;
        while (targetComp == null && parent != null)
        {
            targetComp = parent.gameObject.GetComponent<T>();
            parent = parent.parent;
        }
        return targetComp;
    }


    public Tween moveXTween;
    /// <summary>
    /// SetSpeedBased makes Speed units per second, so the duration scales with distance: 300 units
    /// at a speed of 600 takes 0.5 s. A playing move is killed first so the two slides do not both
    /// drive anchoredPosition.x.
    /// </summary>
    public void MoveTweenStart(float TargetPoistion, float Speed)
    {
        if (moveXTween != null)
        {
            if (moveXTween.IsPlaying())
            {
                moveXTween.Kill();
            }
        }
        moveXTween = myTrf.DOAnchorPosX(TargetPoistion, Speed).SetSpeedBased();
    }

    /// <summary>
    /// Same as above, with callBack run when the slide completes. A slide that is killed never runs
    /// its callback.
    /// </summary>
    public void MoveTweenStart(float TargetPoistion, float Speed,TweenCallback callBack)
    {
        if (moveXTween != null)
        {
            if (moveXTween.IsPlaying())
            {
                moveXTween.Kill();
            }
        }
        moveXTween = myTrf.DOAnchorPosX(TargetPoistion, Speed).SetSpeedBased().OnComplete(callBack);
    }
}
