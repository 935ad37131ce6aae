// Stand-in for Unity's Camera, Renderer, SpriteRenderer, ParticleSystem and AudioSource (Unity is not on this machine): state only, nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();
        [SerializeField] float m_OrthographicSize = 5;
        [SerializeField] bool m_Orthographic = true;
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public static Camera main
        {
            get
            {
                s_All.RemoveAll(c => c.m_Destroyed);
                foreach (var c in s_All)
                    if (c.CompareTag("MainCamera") || c.name == "Main Camera")
                        return c;
                return s_All.Count > 0 ? s_All[0] : null;
            }
        }
        void OnEnable() { s_All.Add(this); }
        void OnDisable() { s_All.Remove(this); }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && m_GO.activeInHierarchy; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX, m_FlipY;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] bool m_PlayOnAwake = true;
        bool m_Playing, m_Paused;
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool isPlaying { get { return m_Playing; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing && !m_Paused; } }
        void Awake() { m_Playing = m_PlayOnAwake; }
        public void Play() { m_Playing = true; m_Paused = false; }
        public void Play(bool withChildren) { Play(); }
        public void Pause() { m_Paused = m_Playing; m_Playing = false; }
        public void Stop() { m_Playing = m_Paused = false; }
        public void Stop(bool withChildren) { Stop(); }
        public void Clear() { }
        public void Clear(bool withChildren) { }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Mute, m_Loop, m_PlayOnAwake = true;
        [SerializeField] float m_Volume = 1;
        bool m_Playing;
        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = value; } }
        public bool isPlaying { get { return m_Playing; } }
        void OnEnable() { if (m_PlayOnAwake && m_Clip != null) m_Playing = true; }
        void OnDisable() { m_Playing = false; }
        public void Play() { m_Playing = m_Clip != null; }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
