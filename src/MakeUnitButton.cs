/*
 * Switches a button image between full opacity with raycasts on and half opacity with raycasts
 * off, so the disabled image gets no pointer events.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakeUnitButton : MonoBehaviour
{
    public Image myImage;
    public void EnableButton() {
        myImage.color = new Color(1, 1, 1, 1);
        myImage.raycastTarget = true;
    }


    public void DisableButton() {
        myImage.color = new Color(1, 1, 1, 0.5f);
        myImage.raycastTarget = false;
    }
}
