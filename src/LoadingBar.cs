/*
 * Shows or hides a loading page object and sets its fill image directly. LoadingTest runs a demo
 * that fills the bar linearly over about one second and then hides the page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour
{
    public GameObject myGameObject;
    public Image LoadingBarImage;

    public void OnLoadingPage()
    {
        myGameObject.SetActive(true);
    }
    
    public void OffLoadingPage()
    {
        myGameObject.SetActive(false);
    }
    
    public void SetLoadingBarValue(float Value)
    {
        LoadingBarImage.fillAmount = Value;
    }

    public void LoadingTest()
    {
        OnLoadingPage();
        StartCoroutine(TestLoadingBar());
    }

    IEnumerator TestLoadingBar()
    {
        float Tic = 0;
        LoadingBarImage.fillAmount = 0;

        while (true)
        {
            Tic += Time.deltaTime;

            // Tic is clamped to 1 so the final step draws a full bar before the page is hidden and
            // the loop ends.
            if (Tic >= 1)
            {
                Tic = 1;
                LoadingBarImage.fillAmount = Tic;
                OffLoadingPage();
                break;
            }
            else
            {
                LoadingBarImage.fillAmount = Tic;
            }
            yield return null;
        }
    }
}
