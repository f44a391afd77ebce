// Stand-in for Unity's asset and component types that hold state and draw or play nothing: Sprite,
// Texture, Texture2D, Material, TextAsset, AudioClip, CanvasGroup, AudioSource and ParticleSystem (which keeps
// its play time and does its stop action).
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; set; }
        public Texture2D texture { get; set; } = new Texture2D();
    }

    public class Material : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public class AudioClip : Object { }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>The clip last started by PlayOneShot.</summary>
        public AudioClip lastOneShot { get; private set; }

        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
    }

    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }

    /// <summary>
    /// Plays on awake as the engine's does: its time runs at the simulation speed each frame while its object is
    /// active in the scene, and a system that doesn't loop stops after its duration and then does its stop action
    /// (Destroy removes its GameObject, as effect prefabs end themselves). Nothing is drawn.
    /// </summary>
    public class ParticleSystem : Component
    {
        private float _simulation_speed = 1f;
        private float _duration = 5f;
        private bool _looping = true;
        private ParticleSystemStopAction _stop_action = ParticleSystemStopAction.None;
        private float _time;
        private bool _stopped;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem _owner;
            internal MainModule(ParticleSystem owner) { _owner = owner; }
            public float simulationSpeed { get => _owner._simulation_speed; set => _owner._simulation_speed = value; }
            public float duration { get => _owner._duration; set => _owner._duration = value; }
            public bool loop { get => _owner._looping; set => _owner._looping = value; }
            public ParticleSystemStopAction stopAction { get => _owner._stop_action; set => _owner._stop_action = value; }
        }

        /// <summary>One frame of the engine's particle update (EngineLoop).</summary>
        internal void Advance(float delta_time)
        {
            if (_stopped) return;
            _time += delta_time * _simulation_speed;
            if (_looping || _time < _duration) return;
            _stopped = true;
            if (_stop_action == ParticleSystemStopAction.Destroy) Object.Destroy(gameObject);
            else if (_stop_action == ParticleSystemStopAction.Disable) gameObject.SetActive(false);
        }
    }
}
