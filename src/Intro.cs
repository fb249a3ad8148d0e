/*
 * Splash step. After a 2 s wait it loads scene index 1 asynchronously with activation held back,
 * eases a fill bar toward the load progress, and lets the scene activate only once the bar is
 * full.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class Intro : MonoBehaviour
{
    public Image progressBar;
    private void Start()
    {
        Application.targetFrameRate = 60;
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(2f);
        AsyncOperation op = SceneManager.LoadSceneAsync(1); // Start loading the scene
        op.allowSceneActivation = false;
        float time = 0;
        while (!op.isDone)
        {
            yield return null;
            // time grows every frame and is the Lerp factor, so the bar closes the gap faster the
            // longer it chases. It is reset to 0 whenever the bar reaches the current progress.
            time += Time.deltaTime;

            if (op.progress >= 0.9f)
            {
                //op.progress is a value between 0.0 and 0.9
                progressBar.fillAmount = Mathf.Lerp(progressBar.fillAmount, 1, time);

                // Mathf.Lerp clamps its factor at 1, so once time reaches 1 the fill is exactly 1
                // and this equality passes.
                if (progressBar.fillAmount == 1.0f)
                {
                    op.allowSceneActivation = true;
                }
            }
            else
            {
                progressBar.fillAmount = Mathf.Lerp(progressBar.fillAmount, op.progress, time);
                if (progressBar.fillAmount >= op.progress)
                {
                    time = 0;
                }
            }
        }
    }

    
}
