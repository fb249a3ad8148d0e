/*
 * On tall screens, where height over width is at least 1.85, the canvas scaler matches entirely on
 * width.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScalerResolver : MonoBehaviour
{
   

    void Awake()
    {
        float aspectRatio = (float)Camera.main.pixelHeight / Camera.main.pixelWidth;

        // For example, 2340/1080 ≈ 2.17 qualifies, while 1920/1080 ≈ 1.78 keeps the scaler's
        // existing setting.
        if (aspectRatio >= 1.85f)
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
        }
    }
}
