/*
 * Controls a sprite area whose size grows with a level, with a box collider that follows it.
 * OnArea fades the sprite in. OffArea fades it out and then deactivates it. SetAreaByLevel tweens
 * the sprite size but resizes the collider at once. sizeUpStack counts resize tweens that have not
 * finished, and OffArea waits until that count is zero; the last tween's OnComplete calls OffArea
 * again if the area is still off.
 */
using UnityEngine;
using DG.Tweening;

public class GenArea : MonoBehaviour
{
    public BoxCollider myCollider;
    public SpriteRenderer myRen;

    public GameObject myObj;
    public int NowGenArea;
    public bool isAreaOn;

    /// <summary>
    /// The size at level 0 plus LevelPlusValue per level; with the defaults, level 3 gives (9, 9).
    /// </summary>
    public Vector2 Level0Scale = new Vector2(9, 6);
    public Vector2 LevelPlusValue = new Vector2(0, 1);

    public float FadeTime=0.5f;

    void Awake()
    {
        myCollider = this.GetComponent<BoxCollider>();
        myRen = this.GetComponent<SpriteRenderer>();

    }
    public void OnArea() {
        isAreaOn = true;
        myObj.SetActive(true);

        myRen.DOFade(1, FadeTime);
    }

    public void OffArea() {
        isAreaOn = false;

        // While a resize is still running, the fade is skipped here; it runs later from the
        // tween's OnComplete.
        if (sizeUpStack == 0) {
            myRen.DOFade(0, FadeTime).OnComplete(() =>
            {
                // Checked again because OnArea may be called while the fade is running.
                if (isAreaOn == false)
                {
                    myObj.SetActive(false);
                }
            });
        }
    }

    public void PlusGenArea(int plusValue) {
        // Levels are clamped below at 0 only; there is no upper limit.
        if (NowGenArea + plusValue < 0)
        {
            SetAreaByLevel(0);
        }
        else {
            SetAreaByLevel(NowGenArea + plusValue);
        }
        
    }
    public void Init()
    {
        // A killed tween never runs its OnComplete, so the counter is reset by hand and then set
        // to 1 by SetAreaByLevel.
        if (SizeChangeTween != null)
        {
            SizeChangeTween.Kill();
        }
        sizeUpStack = 0;
        SetAreaByLevel(0);
    }
    public float GenAreaLastZposi() {
        // Rises by 8 per level from -42; for example, level 2 gives -26.
        return -42 + 8 *NowGenArea;


    }
    public void SetAreaByLevel(int Level)
    {

        // The interrupted tween will not decrement the counter, so it is decremented here. The
        // sprite then snaps to the old level's full size before the new tween starts.
        if (SizeChangeTween != null && SizeChangeTween.IsPlaying())
        {
            sizeUpStack--;
            SizeChangeTween.Kill();

            myRen.size = Level0Scale + LevelPlusValue * NowGenArea;

        }
        NowGenArea = Level;
        sizeUpStack++;
        Vector2 targetSize = Level0Scale + LevelPlusValue * Level;
        float sizeChangeTime;

        // The tutorial uses a slower 2-second resize.
        if (GameManager.GetInstance.isTutorialScene)
        {
            sizeChangeTime = 2;
        }
        else {
            sizeChangeTime = 0.5f;
        }
        SizeChangeTween = DOTween.To(() => myRen.size, x => myRen.size = x, targetSize, sizeChangeTime)
            .OnComplete(() =>
            {
                sizeUpStack--;

                if (sizeUpStack == 0)
                {
                    if (isAreaOn == false)
                    {
                        OffArea();
                    }
                }
            });

        // Only the collider's y size is changed. It is set to the target height at once, not
        // tweened.
        Vector3 newColliderCenter = myCollider.size;
        newColliderCenter.y = targetSize.y;
        myCollider.size = newColliderCenter;

        newColliderCenter = myCollider.center;
        // Putting the center at half the height keeps the collider spanning local y from 0 up to
        // the height.
        newColliderCenter.y = targetSize.y / 2;
        myCollider.center = newColliderCenter;
    }
 
    private Tween SizeChangeTween;
    /// <summary>
    /// Counts resize tweens that have started but whose OnComplete has not run yet.
    /// </summary>
    public int sizeUpStack;
}
