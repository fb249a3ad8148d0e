/*
 * Groups serialized UI references for an end-of-stage result panel and writes stage and gold
 * numbers into its text fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[Serializable]
public struct EndBoxPanelInfos
{
    public Text StageText;
    public Text GoldText;
    public Text BonusGoldText;

    public Image ADButtonImage;
    public Image ADIconImage;

    public Text PlusText;

    public Image CoinIconImage;
    public Image X5Image;
    public Text X5Text;

    public DOTweenAnimation x5Tween;

    public void SetStageText(int value)
    {
        StageText.text = "阶段 "+ value;
    }

    public void SetGoldText(int value)
    {
        // N0 adds group separators and no decimals, so 12345 becomes " 12,345" under an English
        // culture.
        GoldText.text = " " + value.ToString("N0");
    }
    public void SetBonusGoldText(int value)
    {
        BonusGoldText.text = " " + value.ToString("N0");
    }
}
