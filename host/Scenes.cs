// The scene builders registered with the stand-in SceneManager, one per scene (what the .unity
// files would hold): Intro, MainTitle, stage001-stage050 from one template, tutorial001-003.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Both counts also size the title's button lists, so registered scene names and buttons match.
    /// </summary>
    public const int StageCount = 50, TutorialCount = 3;

    public static void Register()
    {
        Engine.RegisterScene("Intro", Intro);
        Engine.RegisterScene("MainTitle", MainTitle);
        for (int i = 1; i <= StageCount; i++)
        {
            // Each iteration gets its own copy; capturing i directly would give every lambda the
            // final value, 51.
            int stage = i;
            // D3 pads to three digits: 7 becomes "stage007".
            Engine.RegisterScene($"stage{stage:D3}", () => Stage(stage));
        }
        for (int i = 1; i <= TutorialCount; i++)
        {
            int tutorial = i;
            Engine.RegisterScene($"tutorial{tutorial:D3}", () => Tutorial(tutorial));
        }
    }

    static Camera MainCamera(Vector3 position, Vector3 euler)
    {
        var go = Ui.Node3D("Main Camera", null, position);
        go.tag = "MainCamera";
        go.transform.localRotation = Quaternion.Euler(euler);
        return go.AddComponent<Camera>();
    }

    static void Intro()
    {
        MainCamera(Vector3.zero, Vector3.zero);
        var canvas = Ui.Node("IntroCanvas", null);
        canvas.AddComponent<Canvas>();
        Ui.Add<Intro>(canvas, i => { i.progressBar = Ui.Image("ProgressBar", canvas.transform); i.progressBar.fillAmount = 0; });
    }

    static void MainTitle()
    {
        MainCamera(Vector3.zero, Vector3.zero);
        // Persistent objects are built only when no GameManager exists yet, so returning to
        // MainTitle does not build a second set.
        if (UnityEngine.Object.FindObjectOfType<GameManager>() == null) Persistent();
        Title();
    }
}
