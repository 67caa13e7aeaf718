// Stand-in for Unity's engine (UnityEngine): built-in components and assets, recording their state (no rendering, audio or physics).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // The camera sits at the origin looking along +z; a screen pixel is its object's scale (the UI scale) in world units.
    public class Camera : Behaviour
    {
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x / transform.lossyScale.x + Screen.width / 2f, p.y / transform.lossyScale.y + Screen.height / 2f, p.z);
        public Ray ScreenPointToRay(Vector3 s) => new Ray(new Vector3((s.x - Screen.width / 2f) * transform.lossyScale.x, (s.y - Screen.height / 2f) * transform.lossyScale.y, -1000f), Vector3.forward);
    }

    // Records parameters (a trigger as true), which the host's screen shows; nothing animates.
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        Material _material;
        public Material material { get { return _material ??= new Material(); } set { _material = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Material : Object
    {
        public int renderQueue = 2000;
    }

    public class Shader : Object
    {
        public static void WarmupAllShaders() { }
    }

    public class Texture : Object { }

    // Pixels are not kept.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        public bool LoadImage(byte[] data) => data.Length > 0;
        public byte[] EncodeToPNG() => new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 };
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text;
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
    }

    public class AudioClip : Object { }

    // Plays nothing: keeps the clip and what was last asked.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute, loop;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip is not null;
        public void Stop() => isPlaying = false;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
    }

    // A hit when the ray's x,y falls inside the box (x and y only, as the screen is flat).
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one, center;
        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!enabled || !gameObject.activeInHierarchy) return false;
            Vector3 scale = transform.lossyScale, c = transform.position + Vector3.Scale(center, scale);
            if (Math.Abs(ray.origin.x - c.x) > Math.Abs(size.x * scale.x) / 2 || Math.Abs(ray.origin.y - c.y) > Math.Abs(size.y * scale.y) / 2) return false;
            hitInfo = new RaycastHit { point = new Vector3(ray.origin.x, ray.origin.y, c.z), collider = this };
            return true;
        }
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }

    // file:// only, read at once (done on creation); any other address answers an error.
    public class WWW
    {
        public bool isDone => true;
        public string error { get; }
        public string text { get; } = "";
        public WWW(string url)
        {
            if (!url.StartsWith("file://")) { error = "unsupported URL (only file:// is read here)"; return; }
            string path = Uri.UnescapeDataString(url.Substring("file://".Length));
            if (!File.Exists(path)) { error = "Couldn't open file " + path; return; }
            text = File.ReadAllText(path);
        }
    }
}
