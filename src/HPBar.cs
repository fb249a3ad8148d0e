/*
 * Places a health-bar image on a canvas from a viewport position, shows or hides it, and sets how
 * full it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPBar : MonoBehaviour
{
    public RectTransform myCanvas;
    public Image HPbarImg;
    public RectTransform myTrf;


    public void SetHpBarPosition(Vector2 viewPos, bool isPlayers)
    {
        if (isPlayers)
        {
            // viewPos is in 0–1 viewport units and is scaled by the canvas size. For example,
            // (0.5, 0.5) on a 1080x1920 canvas gives (540, 960), then 64 down for player units or
            // 96 up for other units.
            myTrf.anchoredPosition = new Vector2(viewPos.x * myCanvas.sizeDelta.x, viewPos.y * myCanvas.sizeDelta.y) + Vector2.down * 64;
        }
        else {
            myTrf.anchoredPosition = new Vector2(viewPos.x * myCanvas.sizeDelta.x, viewPos.y * myCanvas.sizeDelta.y) + Vector2.up * 96;
        }
        gameObject.SetActive(true);
    }
    public void SetHpBarDisable()
    {
        gameObject.SetActive(false);
    }
    public void SetHpBarValue(float percentage) {
        // The value is used directly as the Image fill amount, which runs from 0 to 1.
        HPbarImg.fillAmount = percentage;
    }

}
