/*
 * Keeps a row of card objects for one category, spaced Gap apart and recycled through a pool.
 * While the game state is Gaming and isGenUnlock is set, Update counts a cooldown down. At zero,
 * RandomGen draws an equipped color from DB_DropCardDatas and adds a size-0 card that slides in
 * from the right and, once its tween ends, runs CardMixCheck. Adjacent matching cards below large
 * size merge: the left card upgrades, the right card is removed, and the rest close the gap. The
 * cooldown length comes from a saved level and a CoolTimeStatus from GameControllUIPanel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class UnitCardSlot : MonoBehaviour
{
    public CardCategory myCategory;
    public DropCardColors DB_DropCardDatas;
    public RectTransform CardSlotTrf;
    /// <summary>
    /// List position is where a card is tweened to, and cardSlotIndex records its last target, so
    /// RemoveUnitCard can tell which cards must move.
    /// </summary>
    public List<UnitCard> haveCardStack;
    public bool isSkillSlot = false;

    [SerializeField] public float DiceCost = 5;
    [SerializeField] public float Gap = 230;
    [SerializeField] public int MaxCardCount = 4;
    [SerializeField] public float Tween_Speed = 128;
    [SerializeField] public Text OverCardText = null;

    // 카드풀
    public List<UnitCard> poolList;
    public UnitCard poolObject;

    // 쿨타임
    [SerializeField] public Text CoolTimeText = null;
    [SerializeField] public Image CoolTimeImage = null;
    /// <summary>
    /// Seconds left until the next automatic card; Update lowers it each frame.
    /// </summary>
    private float CoolTimeValue;

    [SerializeField] public IntSaver CoolTimeLevelValueSaver; 

    [SerializeField] public float level0CoolTime = 5;
    [SerializeField] private float coolTimeReduceRate = 0.1f;
    /// <summary>
    /// Full cooldown length and also the divisor for the fill image, so the fill runs from 1 down
    /// to 0; SetCoolTimeByLevel keeps it at least 1.
    /// </summary>
    [SerializeField] public float nowCoolTimeValue = 5;
    public bool isGenUnlock = false;

    private void Update()
    {
        if (GameManager.GetInstance.gameState.Equals(GameState.Gaming))
        {
            if (isGenUnlock)
            {
                CoolTimeSet(CoolTimeValue - Time.deltaTime);
                // At or below zero a card is drawn and the timer restarts at the full length;
                // leftover negative time is dropped.
                if (CoolTimeValue <= 0)
                {
                    RandomGen();
                    CoolTimeSet(nowCoolTimeValue);
                }
            }
        }
    }

    void CoolTimeSet(float targetCoolTime)
    {
        CoolTimeValue = targetCoolTime;
        // With nowCoolTimeValue 5 and 2 seconds left, the fill is 0.4.
        CoolTimeImage.fillAmount = targetCoolTime / nowCoolTimeValue;
    } 

    IEnumerator CoolTimeChecker()
    {
        while (true)
        {
            yield return null;
        }
    }

    public void AddUnitCard(int cardColorIndex, int cardSize,bool checkMix = false)
    {
        UnitCard createCard = PopObject();
        createCard.isLock = false;
        createCard.myCardSlot = this;
        createCard.CopyInformation(DB_DropCardDatas.GetCardByIndexNumber(cardColorIndex, cardSize));

        createCard.myTrf.SetParent(CardSlotTrf);
        createCard.myTrf.localScale = Vector3.one;
        createCard.gameObject.SetActive(true);

        // -1 marks an unplaced card; it is placed at the count before appending, so the fourth
        // card goes to index 3.
        createCard.cardSlotIndex = -1;
        SetCardPosition(createCard, haveCardStack.Count, checkMix);

        haveCardStack.Add(createCard);

        // Shows the excess over MaxCardCount, so 6 cards with MaxCardCount 4 show "+2"; otherwise
        // the label is cleared.
        if (haveCardStack.Count > MaxCardCount)
        {
            SetOverCardText(haveCardStack.Count - MaxCardCount);
        }
        else
        {
            OverCardText.text = null;
        }
    }

    public void AddUnitCard(ColorEnum cardColorIndex, SizeEnum cardSize, bool checkMix = false)
    {
        AddUnitCard((int)cardColorIndex,(int)cardSize, checkMix);
    }

    public void PushCard(UnitCard willDisableCard)
    {
        willDisableCard.gameObject.SetActive(false);
        haveCardStack.Remove(willDisableCard);
        PushObject(willDisableCard);
    }

    public void RemoveUnitCard(UnitCard willDisableCard)
    {
        PushCard(willDisableCard);
        // Each remaining card is retargeted to its list position, and only the last one asks for a
        // mix check when its tween ends. Cards already in place are skipped entirely, callback
        // included.
        for (int i = 0; i < haveCardStack.Count; i++)
        {
            if (i == haveCardStack.Count - 1)
            {
                SetCardPosition(haveCardStack[i], haveCardStack[i].cardSlotIndex, i, true);
            }
            else
            {
                SetCardPosition(haveCardStack[i], haveCardStack[i].cardSlotIndex, i);
            }
        }

        if (haveCardStack.Count > MaxCardCount)
        {
            SetOverCardText(haveCardStack.Count - MaxCardCount);
        }
        else
        {
            OverCardText.text = null;
        }
    }

    void SetCardPosition(UnitCard targetCard, int StartIndex, int EndIndex,bool checkMix = false)
    {
        // Equal start and end means the card is already in place, so there is no position reset
        // and no tween.
        if (StartIndex == EndIndex)
        {
            return;
        }

        targetCard.cardSlotIndex = EndIndex;
        targetCard.myTrf.anchoredPosition = Vector3.right * (Gap * StartIndex);
        if (checkMix)
        {

            targetCard.MoveTweenStart(Gap * EndIndex, Tween_Speed, delegate ()
            {
                CardMixCheck(0);
            });
        }
        else
        {
            targetCard.MoveTweenStart(Gap * EndIndex, Tween_Speed);
        }
    }

    void SetCardPosition(UnitCard targetCard, int EndIndex, bool checkMix = false)
    {
        targetCard.cardSlotIndex = EndIndex;
        // New cards start one slot past the MaxCardCount visible positions and slide left to their
        // index.
        targetCard.myTrf.anchoredPosition = Vector3.right * (Gap * MaxCardCount);
        if (checkMix)
        {

            targetCard.MoveTweenStart(Gap * EndIndex, Tween_Speed,delegate ()
            {
                CardMixCheck(0);
            });
        }
        else
        {
            targetCard.MoveTweenStart(Gap * EndIndex, Tween_Speed);
        }
    }

    public void CardMixCheck(int StartIndex)
    {
        int targetCount = haveCardStack.Count;
        // Finds the first adjacent pair where the left card is not large and isSameCard accepts
        // the right one; it stops after one merge because DoCardMix rescans from 0.
        for (int i = StartIndex; i < haveCardStack.Count; i++)
        {
            if (i + 1 < targetCount)
            {
                if (haveCardStack[i].unitSizeLevel != (int)SizeEnum.large)
                {
                    if (haveCardStack[i].isSameCard(haveCardStack[i + 1]))
                    {
                        DoCardMix(i, i + 1);
                        break;
                    }
                }
            }
        }
    }

    void DoCardMix(int targetIndex, int anotherIndex)
    {
        // For [A, A, B], index 0 upgrades and index 1 is removed, leaving [A+, B] with B tweening
        // from slot 2 to 1; the rescan may then merge A+ with B.
        haveCardStack[targetIndex].UpGradeCard();
        RemoveUnitCard(haveCardStack[anotherIndex]);
        CardMixCheck(0);
    }

    void SetOverCardText(int n)
    {
        OverCardText.text = "+" + n;
    }


    public void RandomGen()
    {
        // MakeDice fills this field's own tmpArray, which is read below; only the last drawn card
        // asks for a mix check.
        DB_DropCardDatas.MakeDice();

        for (int i = 0; i < DB_DropCardDatas.tmpArray.Length; i++)
        {
            
            if (i == DB_DropCardDatas.tmpArray.Length-1)
            {
                AddUnitCard(DB_DropCardDatas.tmpArray[i], 0,true);
            }
            else
            {
                AddUnitCard(DB_DropCardDatas.tmpArray[i], 0);
            }

        }
    }

    public UnitCard PopObject()
    {
        UnitCard PopedObject;
        if (poolList.Count == 0)
        {
            PopedObject = Instantiate(poolObject.gameObject).GetComponent<UnitCard>();
            // Fresh instances are parented here first; AddUnitCard then moves them under
            // CardSlotTrf.
            PopedObject.transform.parent = transform;
        }
        else
        {
            PopedObject = poolList[0];
            // The front pooled card is reused, and AddUnitCard overwrites its data.
            poolList.RemoveAt(0);
        }
        return PopedObject;
    }

    public void PushObject(UnitCard pushedObject)
    {
        poolList.Add(pushedObject);
    }

    // 쿨타임 레벨 체크 업그레이드
    public bool CheckIsNotMaxLevel()
    {
        CoolTimeStatus cardstate = GameControllUIPanel.GetInstance.GetCoolTimeStatus(myCategory);
        // Returns false once the saved level reaches the category's MaxLevel.
        if (CoolTimeLevelValueSaver.GetValue() >= cardstate.MaxLevel)
        {
            return false;
        }
        return true;
    }

    public void AddCoolTimeLevel()
    {
        SoundManager.GetInstance.upgradeSound.Play();
        CoolTimeLevelValueSaver.SetValue(CoolTimeLevelValueSaver.GetValue() + 1);
        // The running countdown keeps its value; the new length applies from the next reset.
        SetCoolTimeByLevel();
    }

    public void SetCoolTimeByLevel()
    {
        CoolTimeStatus cardstate = GameControllUIPanel.GetInstance.GetCoolTimeStatus(myCategory);

        level0CoolTime = cardstate.Level1CoolTime;
        coolTimeReduceRate = cardstate.ReduceTime;
        
        // With Level1CoolTime 5, ReduceTime 0.5 and level 3, this gives 3.5 seconds; at level 10
        // it gives 0, which is raised to 1.
        float finalTime = level0CoolTime - CoolTimeLevelValueSaver.GetValue() * coolTimeReduceRate;
        if (finalTime>=1)
        {
            nowCoolTimeValue = finalTime;
        }
        else
        {
            nowCoolTimeValue = 1;
        }
    }

    public void SetCoolTimeZero()
    {
        // On the next Gaming frame with isGenUnlock set, the timer goes below zero and a card is
        // drawn at once.
        CoolTimeSet(0);
    }

    public void CardClear()
    {
        // The count is taken first because PushCard shrinks the list, so index 0 is always the
        // next card.
        int count = haveCardStack.Count;
        for (int i = 0; i < count; i++)
        {
            PushCard(haveCardStack[0]);
        }
        OverCardText.text = null;
    }
}
