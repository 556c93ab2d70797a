// Stand-in for the engine's rendering, physics, audio, particle and animation components (Camera,
// Renderer, Collider, BoxCollider, MeshFilter, AudioSource, AudioListener, ParticleSystem, Animation):
// they hold what is set on them and collide or play nothing. A camera renders only into a target texture,
// and only what is drawn in its onPostRender through GL (flat quads, see GL).
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
        /// <summary>Called when a camera has cleared its target in Render: what is drawn then (GL) lands in the target.</summary>
        public static CameraCallback onPostRender;
        /// <summary>The camera rendering now (inside Render), else null.</summary>
        public static Camera current { get; private set; }

        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        /// <summary>The camera's part of its target texture, or of the screen when it has none.</summary>
        public Rect pixelRect
        {
            get
            {
                Rect r = rect;
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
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

        /// <summary>Into the target texture only: cleared to the background colour, then onPostRender draws.</summary>
        public void Render()
        {
            RenderTexture target = targetTexture;
            if (target == null) return;
            if (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox) target.Fill(backgroundColor);
            current = this;
            try { if (onPostRender != null) onPostRender(this); }
            finally { current = null; }
        }

        /// <summary>Screen (or target) pixels, z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = transform.InverseTransformPoint(p);
            float h = orthographic ? orthographicSize : (float)Math.Tan(60f * Mathf.Deg2Rad / 2f) * local.z;
            Rect r = pixelRect;
            return new Vector3(r.x + (local.x / (h * aspect) + 1f) * 0.5f * r.width, r.y + (local.y / h + 1f) * 0.5f * r.height, local.z);
        }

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

    /// <summary>
    /// Immediate drawing while a camera renders (Camera.onPostRender): each quad, its vertices in world space,
    /// fills the screen rectangle around them in the current colour, when it lies between the camera's clip planes.
    /// </summary>
    public static class GL
    {
        public const int QUADS = 7;
        static readonly System.Collections.Generic.List<Vector3> s_Vertices = new System.Collections.Generic.List<Vector3>();
        static Color s_Color = UnityEngine.Color.white;

        public static void Begin(int mode) { s_Vertices.Clear(); }
        public static void Color(Color c) { s_Color = c; }
        public static void Vertex(Vector3 v) { s_Vertices.Add(v); }
        public static void End()
        {
            Camera cam = Camera.current;
            for (int q = 0; cam != null && cam.targetTexture != null && q + 3 < s_Vertices.Count; q += 4)
            {
                float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
                bool inside = true;
                for (int i = q; i < q + 4; i++)
                {
                    Vector3 p = cam.WorldToScreenPoint(s_Vertices[i]);
                    inside &= p.z >= cam.nearClipPlane && p.z <= cam.farClipPlane;
                    x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y);
                }
                if (inside) cam.targetTexture.FillRect((int)Math.Round(x0), (int)Math.Round(y0), (int)Math.Round(x1), (int)Math.Round(y1), s_Color);
            }
            s_Vertices.Clear();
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
