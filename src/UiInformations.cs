/*
 * Holds inspector references to a UI element's RectTransform and Image.
 */
using UnityEngine;
using UnityEngine.UI;
public class UiInformations : MonoBehaviour
{
    public RectTransform myTrf;
    public Image myImage;
}
