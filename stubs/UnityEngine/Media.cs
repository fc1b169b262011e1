// Stand-in for the Unity engine (UnityEngine): audio, particles, sprites, GUI text and canvas; nothing is heard or drawn.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        bool _playing;

        public bool isPlaying { get { return _playing; } }
        public void Play() { _playing = true; }
        public void Pause() { _playing = false; }
        public void Stop() { _playing = false; }
        internal override void OnEngineDisable() { _playing = false; }
    }

    public class ParticleSystem : Component
    {
        bool _playing;

        public bool isPlaying { get { return _playing; } }
        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
        /// <summary>
        /// Clear and Simulate are empty here; Unity's Clear removes live particles and Simulate
        /// advances them by t seconds.
        /// </summary>
        public void Clear() { }
        public void Simulate(float t, bool withChildren, bool restart) { }
    }

    public class Sprite : Object { }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public class Canvas : Behaviour { }
}
