/*
 * One card on the upgrade screen for a category and colour. SetLevelText reads the card's stored
 * level, shows it one-based and caches its upgrade price. CheckButtonUsable colours that cached
 * price, so it needs SetLevelText first. A press completes a swap, starts one for a card that is
 * not equipped, or buys a level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeCardButton : MonoBehaviour
{
    public UpgradePanel myUpgradePanel;
    public CardCategory myCardCategory;
    public ColorEnum myColor;

    public Image myImage;
    public Sprite basicSprite;
    public Sprite changeSprite;
    public GameObject equipMark;

    public Text ViewLevelText;
    public Text ViewPriceText;
    public Color ActiveColor;
    public Color DisableColor;

    int NeedPrice;
    bool isChangeTarget;

    string levelExplainText = "等级.";

    public void SetEquipOn()
    {
        equipMark.SetActive(true);
    }

    public void SetEquipOff()
    {
        equipMark.SetActive(false);
    }

    public void ChangeButtonImageOn()
    {
        isChangeTarget = true;
        myImage.sprite = changeSprite;
    }

    public void ChangeButtonImageOff()
    {
        isChangeTarget = false;
        myImage.sprite = basicSprite;
    }

    public void SetLevelText()
    {
        int level = Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)myCardCategory].DB_DropCardDatas.colorContentsInfos[(int)myColor].Level;
        // Stored levels start at zero, so level 0 shows as level 1.
        ViewLevelText.text = levelExplainText + (level + 1);
        NeedPrice = myUpgradePanel.CalculateUpgradePrice(myCardCategory, level);
        ViewPriceText.text = NeedPrice.ToString();
    }

    public void CheckButtonUsable()
    {
        // A price exactly equal to the money counts as affordable.
        if (NeedPrice <= Singleton<ValueManager>.GetInstance.GetMoneyValue())
        {
            ViewPriceText.color = ActiveColor;
        }
        else
        {
            ViewPriceText.color = DisableColor;
        }
    }

    public void BtnReact()
    {
        // In swap mode only buttons marked as targets react; every other press is ignored.
        if (myUpgradePanel.myUpgradePanelState == UpgradePanelState.Changing)
        {
            if (isChangeTarget)
            {
                Singleton<SoundManager>.GetInstance.btnSound.Play();
                myUpgradePanel.SwapChange(myCardCategory, myColor);
            }
        }
        else if (myUpgradePanel.isNotEquipAlready(myCardCategory, myColor))
        {
            Singleton<SoundManager>.GetInstance.btnSound.Play();
            myUpgradePanel.ChangeModeOn(myCardCategory, myColor);
        }
        else if (NeedPrice <= Singleton<ValueManager>.GetInstance.GetMoneyValue())
        {
            // The money is taken before the level rises, and then the panel rechecks what can be
            // bought.
            Singleton<ValueManager>.GetInstance.MoneyPlus(-NeedPrice, true);
            Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)myCardCategory].DB_DropCardDatas.CardLevelUp((int)myColor);
            myUpgradePanel.CheckBuyable();
        }
    }
}
