/*
 * Cycles an Image through a sprite array every half second while enabled; the index survives
 * disable and enable, so cycling resumes where it stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class RandomImage : MonoBehaviour
{
    Coroutine myRoutine;
    public Image myImage;
    public Sprite[] images;
    int index;
    WaitForSeconds ws = new WaitForSeconds(0.5f);

    void OnEnable()
    {
        myRoutine = StartCoroutine(ImageChange());
    }
    void OnDisable()
    {
        if (myRoutine != null)
            StopCoroutine(myRoutine);
    }
    IEnumerator ImageChange()
    {
        while (true)
        {
            yield return ws;

            // After the last sprite it wraps to 0, so with three sprites the index runs 1, 2, 0,
            // 1.
            if (index + 1 < images.Length)
            {
                ++index;
            }
            else
            {
                index = 0;
            }


            myImage.sprite = images[index];
        }
    }
}
