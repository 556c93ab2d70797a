// Stand-in for the engine's rendering, physics, audio, particle and animation components (Camera,
// Renderer, Collider, BoxCollider, MeshFilter, AudioSource, AudioListener, ParticleSystem, Animation):
// they hold what is set on them and draw, collide or play nothing.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool useOcclusionCulling { get; set; } = true;

        public void Render() { }

        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            Rect r = pixelRect;
            return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 v = ScreenToViewportPoint(p);
            float h = orthographic ? orthographicSize : (float)Math.Tan(60f * Mathf.Deg2Rad / 2f) * p.z;
            Vector3 local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class MeshFilter : Component { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>The world-space box around the collider's corners.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 e = size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(center - e), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
                return b;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void PlayDelayed(float delay) { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string animation) { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }
}
