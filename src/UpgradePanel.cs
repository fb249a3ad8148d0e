/*
 * Runs the upgrade screen. It fills each category's button panel with equip state and price
 * parameters from the balance asset, swaps which colors are equipped in a category, computes
 * linear upgrade prices, and shows and buys castle upgrades. Swapping takes two steps:
 * ChangeModeOn records the incoming color and highlights the equipped candidates. SwapChange then
 * writes the color over the chosen equipped entry in the slot's equipCardNumbers, saves, and calls
 * ChangeModeOff to clear highlights and redraw equip marks. Every refresh reads
 * GameControllUIPanel, FiledObjectManager and ValueManager through singletons, so these must exist
 * before Init runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UpgradePanel : MonoBehaviour
{

    public TitleUIPannel myTitleUiPanel;
    public RectTransform myTrf;
    public UpgradePanelState myUpgradePanelState;

    /// <summary>
    /// Indexed by (int)CardCategory, the same index used for GameControllUIPanel.unitCardSlots.
    /// </summary>
    public upgradeCards[] upgradeCardButtonPanels;

    public UpgradeLevelInformation myPriceBalanceInfo;

    public RectTransform ViewTrf;
    /// <summary>
    /// Color chosen in ChangeModeOn, which SwapChange then writes into equipCardNumbers.
    /// </summary>
    int changingCardColorIndex;



    public Image spriteRen;
    public Text levelText;
    public Text hpText;
    public Text priceText;


    public GameObject NexusUpgradeBtn;

    public RectTransform castleUpgradeFrame;

    string levelString="等级.";
    string hpString="生命:";
    public Text[] GemValueTexts;
    /// <summary>
    /// Suffix added after each gem value in GemTextSetting.
    /// </summary>
    string GemFixingText = "%▲";
    /// <summary>
    /// Refreshes every category panel, then prices, the castle button, buyability and gem texts.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < upgradeCardButtonPanels.Length; i++)
        {
            SetEquipCards(i);
        }
        SetPrices();
        SetBtnState();
        CheckBuyable();

        GemTextSetting();
    }

    public void FocusToGreen()
    {
    }


    /// <summary>
    /// Every panel gets the same cool-time price pair. The card price pair depends on which
    /// CardCategory value the index equals, and an index that matches none keeps its old card
    /// prices.
    /// </summary>
    public void SetPrices()
    {
        for (int i = 0; i < upgradeCardButtonPanels.Length; i++)
        {
            upgradeCardButtonPanels[i].coolTimeOriginNeedPrice = myPriceBalanceInfo.CoolTimeUpgradePriceBalance.Level1Price;
            upgradeCardButtonPanels[i].coolTimeUpgradeRate = myPriceBalanceInfo.CoolTimeUpgradePriceBalance.PriceGrowthRate;

            if (i == (int)CardCategory.Unit)
            {
                upgradeCardButtonPanels[i].cardOriginNeedPirce = myPriceBalanceInfo.UnitUpgradePriceBalance.Level1Price;
                upgradeCardButtonPanels[i].cardUpgradeRate = myPriceBalanceInfo.UnitUpgradePriceBalance.PriceGrowthRate;
            }
            else if (i == (int)CardCategory.Build)
            {
                upgradeCardButtonPanels[i].cardOriginNeedPirce = myPriceBalanceInfo.BuildUpgradePriceBalacance.Level1Price;
                upgradeCardButtonPanels[i].cardUpgradeRate = myPriceBalanceInfo.BuildUpgradePriceBalacance.PriceGrowthRate;
            }
            else if (i == (int)CardCategory.Skill)
            {
                upgradeCardButtonPanels[i].cardOriginNeedPirce = myPriceBalanceInfo.MagicUpgradePriceBalance.Level1Price;
                upgradeCardButtonPanels[i].cardUpgradeRate = myPriceBalanceInfo.MagicUpgradePriceBalance.PriceGrowthRate;

            }
        }
    }

    public void CheckBuyable()
    {
        for (int i = 0; i < upgradeCardButtonPanels.Length; i++)
        {
            upgradeCardButtonPanels[i].SetBuyable();
        }
    }



    public void ChangeModeOn(CardCategory cardCategory, ColorEnum cardColor)//카드를 바꾸겠다고 의지를 표명했을 때.
    {
        myUpgradePanelState = UpgradePanelState.Changing;
        //바꾸려고 하는 색상의 인덱스가 몇 번인지 받아옴.
        changingCardColorIndex = (int)cardColor;

        //체인지 될 수 있는 후보군(on된 카드들)이 뭐뭐하는것들인지 확인. (하이라이트)
        int[] EquipCards = Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)cardCategory].DB_DropCardDatas.equipCardNumbers;
        // Only colors already equipped in this category are highlighted, because those are the
        // entries the incoming color can replace.
        for (int i = 0; i < EquipCards.Length; i++)
        {
            upgradeCardButtonPanels[(int)cardCategory].upgradeCardButtons[EquipCards[i]].ChangeButtonImageOn();
        }//체인지 될 수 있는 카드에 하이라이팅 해주는거임.
    }
    public void SetEquipCards(int cardCategoryIndex)
    {
        int[] EquipCards = Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[cardCategoryIndex].DB_DropCardDatas.equipCardNumbers;
        for (int i = 0; i < EquipCards.Length; i++)
        {//OnEquip카드 뭐뭐인지 받아오고, 해당하는 인덱스의 슬롯(카드)을 켜준다.
            // Only turns marks on and never off, so SwapChange turns off the replaced color's mark
            // itself.
            upgradeCardButtonPanels[cardCategoryIndex].upgradeCardButtons[EquipCards[i]].SetEquipOn();
        }
    }
    public void SetEquipCards(CardCategory cardCategory)
    {
        SetEquipCards((int)cardCategory);
    }
    /// <summary>
    /// Returns false as soon as an equip entry equals the color, and true when none does or the
    /// list is empty.
    /// </summary>
    public bool isNotEquipAlready(CardCategory cardCategory, ColorEnum cardColor)
    {//방금 누른 카드 장착한 상태인지 아닌지 판단해줌.
        for (int i = 0; i < Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)cardCategory].DB_DropCardDatas.equipCardNumbers.Length; i++)
        {
            if (Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)cardCategory].DB_DropCardDatas.equipCardNumbers[i] == (int)cardColor)
            {
                return false;
            }
        }
        return true;
    }

    public void SwapChange(CardCategory cardCategory, ColorEnum cardColor)//바꿔줌.
    {
        // Every entry equal to cardColor is replaced, so duplicates would all change.
        // changingCardColorIndex must come from an earlier ChangeModeOn.
        for (int i = 0; i < Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)cardCategory].DB_DropCardDatas.equipCardNumbers.Length; i++)
        {
            if (Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)cardCategory].DB_DropCardDatas.equipCardNumbers[i] == (int)cardColor)
            {
                Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)cardCategory].DB_DropCardDatas.equipCardNumbers[i] = changingCardColorIndex;
            }
        }


        // Turns off the replaced color's mark. The new color's mark is turned on by SetEquipCards
        // inside ChangeModeOff.
        upgradeCardButtonPanels[(int)cardCategory].upgradeCardButtons[(int)cardColor].SetEquipOff();
        Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)cardCategory].DB_DropCardDatas.SaveEquipValues();
        ChangeModeOff((int)cardCategory);
    }

    public void ChangeModeOff(int cardCategory)
    {
        myUpgradePanelState = UpgradePanelState.Idle;

        for (int i = 0; i < upgradeCardButtonPanels[cardCategory].upgradeCardButtons.Length; i++)
        {
            upgradeCardButtonPanels[cardCategory].upgradeCardButtons[i].ChangeButtonImageOff();
        }
        SetEquipCards(cardCategory);
    }




    /// <summary>
    /// Linear price: base + level × rate × base, truncated to int. E.g. base 100, rate 0.5, level 2
    /// gives 100 + 2×0.5×100 = 200, and level 0 gives the base.
    /// </summary>
    public int CalculateUpgradePrice(CardCategory category, int LevelValue)
    {
        float a;
        float b;
        a = upgradeCardButtonPanels[(int)category].cardOriginNeedPirce;

        b = upgradeCardButtonPanels[(int)category].cardUpgradeRate;
        return (int)(a + ((LevelValue * b) * a));
    }
    /// <summary>
    /// Same formula, but the cool-time pair is read from ValueManager's balance values instead of
    /// the panel fields that SetPrices filled.
    /// </summary>
    public int CalculateCoolTimeUpgradePrice(CardCategory category, int LevelValue)
    {
        float a;
        float b;
        a = Singleton<ValueManager>.GetInstance.PriceBalanceValues.CoolTimeUpgradePriceBalance.Level1Price;
        b = Singleton<ValueManager>.GetInstance.PriceBalanceValues.CoolTimeUpgradePriceBalance.PriceGrowthRate;
        return (int)(a + ((LevelValue * b) * a));
    }
    #region 성 업그레이드 비즈니스			

    /// <summary>
    /// If GetNextNexus returns null, the button shows the last nexus sprite and values derived from
    /// NexusLevel. Otherwise it shows the target nexus and the next nexus's price. The shown level
    /// is the stored level plus one, so a stored 0 displays as 1.
    /// </summary>
    void SetBtnState() { 
        if (Singleton<FiledObjectManager>.GetInstance.GetNextNexus()==null) {
            spriteRen.sprite = Singleton<FiledObjectManager>.GetInstance.levelNexuses[Singleton<FiledObjectManager>.GetInstance.levelNexuses.Length -1].NexusSprite;
            levelText.text = levelString + (Singleton<FiledObjectManager>.GetInstance.NexusLevel.GetValue() + 1);
            hpText.text = hpString + Singleton<FiledObjectManager>.GetInstance.levelToHP(Singleton<FiledObjectManager>.GetInstance.NexusLevel.GetValue());
            priceText.text = Singleton<FiledObjectManager>.GetInstance.levelToPrice(Singleton<FiledObjectManager>.GetInstance.NexusLevel.GetValue() + 1).ToString();
        }
        else
        {
            spriteRen.sprite = Singleton<FiledObjectManager>.GetInstance.GetTargetNexus().NexusSprite;
            levelText.text = levelString + (Singleton<FiledObjectManager>.GetInstance.GetTargetNexus().myLevel + 1);
            hpText.text = hpString+ Singleton<FiledObjectManager>.GetInstance.levelToHP(Singleton<FiledObjectManager>.GetInstance.GetTargetNexus().myLevel);
            priceText.text = Singleton<FiledObjectManager>.GetInstance.GetNextNexus().myPrice.ToString();
        }
        
    }
    public void btnReactUpgradeCastle() {
        // The price for NexusLevel + 1 is compared with money and then deducted using the same
        // expression. Nothing happens when money is short.
        if (Singleton<FiledObjectManager>.GetInstance.levelToPrice( Singleton<FiledObjectManager>.GetInstance.NexusLevel.GetValue()+1) <= Singleton<ValueManager>.GetInstance.GetMoneyValue()) {
            Singleton<SoundManager>.GetInstance.upgradeSound.Play();
            Singleton<ValueManager>.GetInstance.MoneyPlus(-Singleton<FiledObjectManager>.GetInstance.levelToPrice(Singleton<FiledObjectManager>.GetInstance.NexusLevel.GetValue() + 1), true);
            Singleton<FiledObjectManager>.GetInstance.UpgradeNexus();
            SetBtnState();
            // Killing the running pulse and resetting scale makes repeated presses start from 1
            // instead of mid-pulse.
            castleUpgradeFrame.DOKill();
            castleUpgradeFrame.localScale =Vector3.one;
            castleUpgradeFrame.DOScale(Vector3.one * 1.1f,0.15f).OnComplete(() => {
                castleUpgradeFrame.DOScale(Vector3.one, 0.15f);
            });
            
        }
    }
    #endregion

    public void GemTextSetting()
    {
        for (int i = 0; i < GemValueTexts.Length; i++)
        {
            // Gem index i fills text i, so GetGemValue is called with indices 0 up to
            // GemValueTexts.Length − 1.
            GemValueTexts[i].text = Singleton<ValueManager>.GetInstance.GetGemValue(i) + GemFixingText;
            
        }
    }

}
