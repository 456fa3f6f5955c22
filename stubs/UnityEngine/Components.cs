// Stand-in for Unity's built-in components: Animator and Animation (parameters and the state last
// played; there is no animation controller), AudioSource (clip and play state; no sound device),
// renderers, Camera, Canvas, ParticleSystem and the 2D trigger colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string stateName) { return name == stateName; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played (a prefab may set the entry state).</summary>
        public string state = "";
        public readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        public readonly List<int> triggers = new List<int>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }
        public void Play(string stateName) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name = state }; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        /// <summary>
        /// Triggers only pile up in this list here. In Unity a trigger is consumed when a
        /// transition uses it, or reset.
        /// </summary>
        public void SetTrigger(int id) { triggers.Add(id); }
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public string name;
    }

    public class Animation : Behaviour
    {
        /// <summary>Clip names this Animation holds (set by the prefab).</summary>
        public List<string> clips = new List<string>();
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string lastPlayed;
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (states.TryGetValue(name, out s)) return s;
                if (!clips.Contains(name)) return null;
                s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                states[name] = s;
                return s;
            }
        }
        public bool Play(string animation)
        {
            if (this[animation] == null) return false;
            lastPlayed = animation;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float pitch = 1f, volume = 1f;
        public int priority = 128;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot;
        /// <summary>
        /// isPlaying stays true here until Stop, even for a clip that doesn't loop. In Unity it
        /// turns false when such a clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        public int sortingOrder;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class Camera : Behaviour { }
    public class ParticleSystem : Component { }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public float scaleFactor = 1f;
        public int sortingOrder;
        public Camera worldCamera;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>A box (default 1x1 local units) scaled by the world scale; rotation is not applied.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        internal bool Overlaps(BoxCollider2D o)
        {
            Vector3 a = transform.TransformPoint(offset), b = o.transform.TransformPoint(o.offset);
            Vector3 sa = transform.lossyScale, sb = o.transform.lossyScale;
            float wa = System.Math.Abs(size.x * sa.x) / 2, ha = System.Math.Abs(size.y * sa.y) / 2;
            float wb = System.Math.Abs(o.size.x * sb.x) / 2, hb = System.Math.Abs(o.size.y * sb.y) / 2;
            return System.Math.Abs(a.x - b.x) < wa + wb && System.Math.Abs(a.y - b.y) < ha + hb;
        }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
    }
}
