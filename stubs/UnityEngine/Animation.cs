// Stand-in for Unity's Animator, particles, audio and renderers. The Animator plays the states the
// host describes in a RuntimeAnimatorController (clip length, loop or following state, animation
// events calling methods by name on every component of its object); particles play for their
// duration; audio records what was played and keeps a looping source playing; renderers hold data only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public class State
        {
            public string name;
            public float length = 1f;
            public bool loop;
            public string next;
            public List<(float time, string method)> events = new List<(float, string)>();
        }

        public readonly Dictionary<string, State> states = new Dictionary<string, State>();
        public readonly Dictionary<string, string> triggers = new Dictionary<string, string>();
        public readonly Dictionary<(string, bool), string> bools = new Dictionary<(string, bool), string>();
        public string defaultState;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => stateName == name;
    }

    public class Animator : Behaviour, IEngineComponent
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        [NonSerialized] RuntimeAnimatorController.State current;
        [NonSerialized] float time, lastTime;
        [NonSerialized] readonly Dictionary<string, bool> boolValues = new Dictionary<string, bool>();

        public string CurrentState => current?.name;

        void Enter(string stateName)
        {
            if (runtimeAnimatorController == null || stateName == null || !runtimeAnimatorController.states.TryGetValue(stateName, out var s)) return;
            current = s;
            time = 0f;
            lastTime = -1e-6f;
        }

        public void Play(string stateName) => Enter(stateName);
        /// <summary>
        /// A mapped trigger switches state at once. A trigger with no mapped state is dropped here,
        /// whereas Unity keeps it set until a transition consumes it or it is reset.
        /// </summary>
        public void SetTrigger(string name)
        {
            if (runtimeAnimatorController != null && runtimeAnimatorController.triggers.TryGetValue(name, out var s)) Enter(s);
        }
        public void SetBool(string name, bool value)
        {
            boolValues[name] = value;
            if (runtimeAnimatorController != null && runtimeAnimatorController.bools.TryGetValue((name, value), out var s) && current?.name != s) Enter(s);
        }

        /// <summary>
        /// The layer index is ignored. A looping state wraps its time, so normalizedTime stays
        /// below 1 here, whereas Unity's keeps growing past 1 with each loop played.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { stateName = current?.name, normalizedTime = current == null ? 0 : time / current.length };

        void IEngineComponent.OnLive(bool live)
        {
            if (live && runtimeAnimatorController != null) Enter(runtimeAnimatorController.defaultState);
        }

        void IEngineComponent.Tick(float dt)
        {
            if (current == null) return;
            var state = current;
            time += dt * speed;
            foreach (var e in state.events.Where(e => e.time > lastTime && e.time <= time).ToList())
            {
                foreach (var c in gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Call(c, e.method);
                if (current != state) return;
            }
            lastTime = time;
            if (time < state.length) return;
            if (state.loop) { time -= state.length; lastTime = -1e-6f; }
            else if (state.next != null) Enter(state.next);
            else time = state.length;
        }
    }

    public class StateMachineBehaviour : ScriptableObject { }

    public class ParticleSystem : Behaviour, IEngineComponent
    {
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] bool playing;
        [NonSerialized] float time;

        public bool isPlaying => playing;
        public void Play() { playing = true; time = 0f; }

        void IEngineComponent.OnLive(bool live)
        {
            if (live && playOnAwake) Play();
            if (!live) playing = false;
        }

        void IEngineComponent.Tick(float dt)
        {
            if (!playing) return;
            time += dt;
            if (!loop && time >= duration) playing = false;
        }
    }

    public class AudioSource : Behaviour, IEngineComponent
    {
        /// <summary>The names of the sounds played since the host last read them.</summary>
        public static readonly List<string> Played = new List<string>();
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] bool playing;

        /// <summary>A looping source plays on (muted or not) until its object goes; a clip has no length here, so a one-shot ends at once.</summary>
        public bool isPlaying => playing;

        public void Play()
        {
            playing = loop;
            if (mute) return;
            Played.Add(name);
        }

        void IEngineComponent.OnLive(bool live)
        {
            if (live && playOnAwake) Play();
            if (!live) playing = false;
        }

        void IEngineComponent.Tick(float dt) { }
    }

    public class Mesh : Object { }
    public class Sprite : Object { }

    public class Renderer : Behaviour { }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour, IEngineComponent
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        [NonSerialized] Vector3 target;
        [NonSerialized] bool hasPath;

        public Vector3 destination
        {
            get => hasPath ? target : transform.position;
            set { target = value; hasPath = true; }
        }


        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

        void IEngineComponent.OnLive(bool live) => hasPath = false;

        /// <summary>
        /// The agent walks straight at the target across the flat plane and leaves its height as it
        /// is. It does no path search, whereas Unity's agent follows a path computed on the baked
        /// NavMesh around obstacles.
        /// </summary>
        void IEngineComponent.Tick(float dt)
        {
            if (isStopped || !hasPath) return;
            var way = Flat(target - transform.position);
            float dist = way.magnitude;
            if (dist <= stoppingDistance || dist < 1e-4f) return;
            float step = Mathf.Min(speed * dt, dist - stoppingDistance);
            transform.position += way / dist * step;
            transform.rotation = Quaternion.LookRotation(way, Vector3.up);
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public Vector3 size = Vector3.one;
    }
}
