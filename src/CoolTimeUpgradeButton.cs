/*
 * Drives one cooldown-upgrade button for a card category. It shows the slot's level, respawn time
 * and next upgrade price, and spends money to raise the level. SetLevelText reads the slot's saved
 * level, asks the upgrade panel for the price and caches it in NeedPrice. BtnReact and
 * CheckButtonUsable later compare that cached price with the player's money, so SetLevelText must
 * run first; until then NeedPrice is zero and any balance passes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CoolTimeUpgradeButton : MonoBehaviour
{
    public UpgradePanel myUpgradePanel;
    public CardCategory myCardCategory;
    public Text ViewLevelText;
    public Text ViewSpawnText;
    public Text ViewPriceText;
    int NeedPrice;
    RectTransform myTrf;

    public Text LevelUpText;
    public Image CoinIconImage;
    public Color ActiveColor;
    public Color DisableColor;

    string levelExplainText = "等级.";
    string spawnExplainText = "再生:";


    void Awake()
    {
        myTrf = GetComponent<RectTransform>();
    }

    void Start()
    {
        
    }

    public void SetLevelText()
    {
        // The saved level is shown one-based, so a saved value of 0 displays as level 1.
        ViewLevelText.text = levelExplainText + (Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)myCardCategory].CoolTimeLevelValueSaver.GetValue() + 1).ToString();
        ViewSpawnText.text = spawnExplainText + Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)myCardCategory].nowCoolTimeValue + "s";
        NeedPrice = myUpgradePanel.CalculateCoolTimeUpgradePrice(myCardCategory, Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)myCardCategory].CoolTimeLevelValueSaver.GetValue());
        ViewPriceText.text = NeedPrice.ToString();

        // When the saved level equals the balance table's MaxLevel, the label becomes "Level Max"
        // and the price and coin icon are hidden; nothing here shows them again.
        if (Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.CoolTimeBalance[(int)myCardCategory].MaxLevel == Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)myCardCategory].CoolTimeLevelValueSaver.GetValue())
        {
            LevelUpText.text = "Level Max";
            CoinIconImage.gameObject.SetActive(false);
            ViewPriceText.gameObject.SetActive(false);
        }
    }

    public void BtnReact()
    {
        if (Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)myCardCategory].CheckIsNotMaxLevel())
        {if(NeedPrice <= Singleton<ValueManager>.GetInstance.GetMoneyValue())
            {
                // Money is deducted before the level rises, and SetLevelText then recomputes
                // NeedPrice for the new level.
                Singleton<ValueManager>.GetInstance.MoneyPlus(-NeedPrice, true);
                Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)myCardCategory].AddCoolTimeLevel();
                SetLevelText();
                // Killing running tweens and resetting the scale keeps rapid clicks from stacking
                // the 1.2x pop on top of an unfinished one.
                myTrf.DOKill();
                myTrf.localScale = Vector3.one;
                myTrf.DOScale(Vector3.one * 1.2f, 0.15f).OnComplete(() => { myTrf.DOScale(Vector3.one, 0.15f); });
            }
            // Runs whether or not the purchase went through.
            myUpgradePanel.CheckBuyable();
        }
        else
        {
            print("It is max level");
        }
    }

    /// <summary>
    /// Changes colours only; the button stays clickable, and BtnReact repeats the money check
    /// itself.
    /// </summary>
    public void CheckButtonUsable()
    {
        if (NeedPrice <= Singleton<ValueManager>.GetInstance.GetMoneyValue())
        {
            ButtonActive();
        }
        else
        {
            ButtonDisable();
        }
    }

    void ButtonDisable()
    {
        LevelUpText.color = DisableColor;
        CoinIconImage.color = DisableColor;
        ViewPriceText.color = DisableColor;
    }

    void ButtonActive()
    {
        LevelUpText.color = ActiveColor;
        CoinIconImage.color = ActiveColor;
        ViewPriceText.color = ActiveColor;
    }
}
