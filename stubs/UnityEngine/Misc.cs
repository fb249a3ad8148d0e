// Stand-in for Unity's Debug, Input, Application, Screen, QualitySettings and SceneManager:
// headless versions of what the game calls (a 1242x2208 portrait screen, keys the host presses).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static Action<string> Output = Console.WriteLine;
        public static void Log(object message) => Output(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Output("Warning: " + message);
        public static void LogError(object message) => Output("Error: " + message);
        public static void LogException(Exception e) => Output("Exception: " + e);
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        /// <summary>The host presses a key: GetKeyDown answers true for it during the next frame.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// These values are fixed in this stub, whereas Unity reads width, height and dpi from the
        /// actual display.
        /// </summary>
        public static int width => 1242;
        public static int height => 2208;
        public static float dpi => 401f;
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public class AsyncOperation : YieldInstruction
    {
        readonly string scene;
        float shownProgress;
        public bool allowSceneActivation = true;
        public bool isDone { get; private set; }
        public float progress => isDone ? 1f : shownProgress;

        internal AsyncOperation(string scene) => this.scene = scene;

        internal void Advance()
        {
            // Each call adds 0.3, capped at 0.9, so three calls reach 0.9 and a fourth loads the
            // scene if activation is allowed. Unity's progress follows the real load.
            if (shownProgress < 0.9f) { shownProgress = Mathf.Min(0.9f, shownProgress + 0.3f); return; }
            if (!allowSceneActivation) return;
            isDone = true;
            Engine.pendingOperation = null;
            Engine.RequestScene(scene);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(Engine.SceneName(sceneBuildIndex));
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.pendingOperation = new AsyncOperation(sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(Engine.SceneName(sceneBuildIndex));
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}
