// Stand-in for Unity's sprites, line renderer, gradients, animator and audio; not the real engine.
// Nothing is drawn or heard: each keeps the state the scripts set so that it can be read back.
// An animator state's normalizedTime grows by one a second of game time from its start.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Behaviour
    {
        Vector3[] positions = new Vector3[0];
        public Gradient colorGradient;
        public void SetPositions(Vector3[] values) => positions = (Vector3[])values.Clone();
        public Vector3 GetPosition(int index) => positions[index];
    }

    public enum GradientMode { Blend }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
    }

    public class Gradient
    {
        public GradientMode mode;
        public GradientColorKey[] colorKeys { get; private set; }
        public GradientAlphaKey[] alphaKeys { get; private set; }

        public void SetKeys(GradientColorKey[] colors, GradientAlphaKey[] alphas)
        {
            colorKeys = colors;
            alphaKeys = alphas;
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools;
        float stateStart;
        public string lastTrigger;

        public void SetTrigger(string name)
        {
            lastTrigger = name;
            stateStart = Time.time;
        }

        public void SetBool(string name, bool value) => (bools = bools ?? new Dictionary<string, bool>())[name] = value;
        public bool GetBool(string name) => bools != null && bools.TryGetValue(name, out bool v) && v;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { normalizedTime = Time.time - stateStart };

        public void Rebind()
        {
            bools = null;
            lastTrigger = null;
            stateStart = Time.time;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        AudioClip current;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        bool playing;
        float playedAt;

        /// <summary>A new clip stops the one playing.</summary>
        public AudioClip clip
        {
            get => current;
            set { if (value != current) playing = false; current = value; }
        }

        /// <summary>False again once the clip's length has passed, unless it loops.</summary>
        public bool isPlaying => playing && clip != null && (loop || Time.time - playedAt < clip.length);

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }

        public void Stop() => playing = false;
    }
}
