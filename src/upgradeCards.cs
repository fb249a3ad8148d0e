using UnityEngine;

public class upgradeCards : MonoBehaviour
{
    public float cardOriginNeedPirce;
    public float cardUpgradeRate;
    public float coolTimeOriginNeedPrice;
    public float coolTimeUpgradeRate;

    public UpgradeCardButton[] upgradeCardButtons;
    public CoolTimeUpgradeButton coolTimeUpgradeButton;

    public void SetBuyable()
    {
        for (int i = 0; i < upgradeCardButtons.Length; i++)
        {
            upgradeCardButtons[i].SetLevelText();
            upgradeCardButtons[i].CheckButtonUsable();
        }
        coolTimeUpgradeButton.SetLevelText();
        coolTimeUpgradeButton.CheckButtonUsable();
    }
}
