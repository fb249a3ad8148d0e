/*
 * Marks a one-use consumable button as spent. DisableTween blocks clicks, sets the saved flag and
 * fades the overlay, then calls DisableButton to dim the icon and text and stop the hit animation.
 * Start reapplies the dimmed look when the saved flag is already set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ConsumButton : MonoBehaviour
{
   
    public Image myImage;
    public RectTransform myTrf;
    public BoolSaver myComsumSaver;
    public Image fadeImage;
    public DOTweenAnimation HitTween;
    public Image HitIcon;
    public Text fadeText;

    void Start()
    {
        if (myImage == null)
        {
            myImage = GetComponent<Image>();
        }

        if (myComsumSaver.GetValue())
        {
            DisableButton();
        }
    }

    public void DisableTween()
    {
        myImage.raycastTarget = false;
        // The flag is set before the fade starts, so it is recorded even if the one-second tween
        // is killed.
        myComsumSaver.SetValue(true);
        // Fades the overlay to 0.3 alpha over one second, then DisableButton sets it to 0.8.
        fadeImage.DOFade(0.3f, 1f).SetEase(Ease.Linear).OnComplete(DisableButton);
    }

    public void DisableButton()
    {
        Color tempC = fadeImage.color;
        tempC.a = 0.8f;
        fadeImage.color = tempC;

        if (HitIcon != null)
        {
            HitIcon.color = new Color(1, 1, 1, 0.5f);
        }
        if (fadeText != null)
        {
            fadeText.color = new Color(1, 1, 1, 0.5f);
        }
        if(HitTween != null)
        {
            HitTween.DOKill();
        }
    }
}
