/*
 * Inspector bundle of jam UI parts: a count, text, icon pools and frame icon.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class JamUI
{
    public int tmpCount;
    public Text JamUiTexts;
    public RectTransform[] JamPools;
    public RectTransform FramJamIconTrf;
}
