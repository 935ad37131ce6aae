// Stand-in for Unity's Camera, Renderer, SpriteRenderer, ParticleSystem and AudioSource (Unity is not on this machine): state only, nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine;

public sealed class Camera : Behaviour
{
    static readonly List<Camera> s_All = new List<Camera>();
    // The enabled camera tagged MainCamera (or named "Main Camera"), else the first enabled one.
    public static Camera main
    {
        get
        {
            s_All.RemoveAll(c => c.m_Destroyed);
            // Unity gives null when no enabled camera is tagged MainCamera; this stub also accepts
            // the name or the first enabled camera.
            return s_All.Find(c => c.CompareTag("MainCamera") || c.name == "Main Camera") ?? (s_All.Count > 0 ? s_All[0] : null);
        }
    }
    void OnEnable() => s_All.Add(this);
    void OnDisable() => s_All.Remove(this);
}

public class Renderer : Component
{
    [SerializeField] bool m_Enabled = true;
    [SerializeField] int m_SortingOrder;
    public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
}

public sealed class SpriteRenderer : Renderer
{
    [SerializeField] Sprite m_Sprite;
    [SerializeField] Color m_Color = Color.white;
    public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    public Color color { get => m_Color; set => m_Color = value; }
}

public sealed class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }
    void Awake() => isPlaying = true;
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
    public void Clear() { }
}

public sealed class AudioSource : Behaviour
{
    [SerializeField] AudioClip m_Clip;
    [SerializeField] bool m_Mute, m_Loop;
    public AudioClip clip { get => m_Clip; set => m_Clip = value; }
    public bool mute { get => m_Mute; set => m_Mute = value; }
    public bool loop { get => m_Loop; set => m_Loop = value; }
    public bool isPlaying { get; private set; }
    void OnDisable() => isPlaying = false;
    /// <summary>
    /// isPlaying stays true until Stop; in Unity it clears when a non-looping clip ends.
    /// </summary>
    public void Play() => isPlaying = m_Clip != null;
    public void Stop() => isPlaying = false;
    public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
}
