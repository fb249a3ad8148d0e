/*
 * Saves the no-ads flag and shows a toast. The frame and text fade in over 1 s, hold for 1 s, fade
 * out over 1 s, and then the object is deactivated.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NoAdsPopUp : MonoBehaviour
{
    public Image frame;
    public Text text;
    
    public void NoAdsPopUpOn()
    {
        Singleton<ValueManager>.GetInstance.NoAdsSaver.SetValue(true);
        gameObject.SetActive(true);
        // Alpha is forced to 0 first so the fade-in always starts from invisible.
        Color tmpColor = frame.color;
        tmpColor.a = 0;
        frame.color = tmpColor;
        Color tmpColor1 = text.color;
        tmpColor1.a = 0;
        text.color = tmpColor1;
        frame.DOFade(1, 1);
        text.DOFade(1, 1).OnComplete(NoAdsPopUpOff);
    }

    void NoAdsPopUpOff()
    {
        frame.DOFade( 0 , 1).SetDelay(1);
        // Only the text's tween carries the callback; both fades share the same delay and
        // duration.
        text.DOFade( 0 , 1).SetDelay(1).OnComplete(
            () =>
            {
                gameObject.SetActive(false);
            });
            
    }
}
