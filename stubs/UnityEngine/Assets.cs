// Plain stand-in for Unity's asset and renderer types (textures, sprites, materials, renderers,
// audio, animation, video, analytics, Game Center's local user), written for this project. Nothing
// is drawn or played: they keep the values the game sets so the host can read them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public enum TextureFormat { RGBA32, RGB24, ARGB32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// Returns true for any non-empty data without decoding it, so width and height stay as
        /// they were. Unity decodes PNG or JPG data, resizes the texture to the image and returns
        /// false for data it can't read.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        public void Apply() { }
        /// <summary>
        /// Always gives an empty array here, where Unity returns the texture's pixels encoded as
        /// PNG bytes.
        /// </summary>
        public byte[] EncodeToPNG() => Array.Empty<byte>();
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }

    public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }

    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
        public Material(Shader shader) { }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// SetTexture and GetTexture ignore the property name and share mainTexture, SetFloat keeps
        /// nothing, and SetColor sets color for any name. In Unity each shader property keeps its
        /// own value.
        /// </summary>
        public void SetTexture(string property, Texture t) => mainTexture = t;
        public Texture GetTexture(string property) => mainTexture;
        public void SetFloat(string property, float value) { }
        public void SetColor(string property, Color value) => color = value;
    }

    public class Renderer : Component
    {
        Material shared;
        bool ownCopy;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get => shared; set { shared = value; ownCopy = false; } }
        /// <summary>Reading material gives this renderer its own copy, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!ownCopy) { shared = shared == null ? new Material() : new Material(shared); ownCopy = true; }
                return shared;
            }
            set => sharedMaterial = value;
        }
        public Material[] materials { get => new[] { material }; set => material = value.Length > 0 ? value[0] : null; }
        public Material[] sharedMaterials { get => new[] { shared }; set => sharedMaterial = value.Length > 0 ? value[0] : null; }
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3>();
        public int positionCount
        {
            get => points.Count;
            set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); }
        }
        public int numPositions { get => positionCount; set => positionCount = value; }
        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= points.Count) positionCount = index + 1;
            points[index] = position;
        }
        public Vector3 GetPosition(int index) => points[index];
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) => Parameters[name] = true;
        public void SetBool(string name, bool value) => Parameters[name] = value;
        public void SetFloat(string name, float value) => Parameters[name] = value;
        public void SetInteger(string name, int value) => Parameters[name] = value;
        public void Play(string state) => Parameters["state"] = state;
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() => isPlaying = true;
        public bool Play(string clip) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public float time { get; set; }
        /// <summary>Host: the last clip played with PlayOneShot.</summary>
        public AudioClip LastOneShot { get; private set; }
        public int OneShotCount { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop or Pause, even for a clip that doesn't loop; in Unity it
        /// turns false once the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) { LastOneShot = clip; OneShotCount++; }
        public void PlayOneShot(AudioClip clip, float volumeScale) => PlayOneShot(clip);
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class Light : Behaviour { public float intensity { get; set; } = 1f; public Color color { get; set; } }
    public class Canvas : Behaviour { public int sortingOrder { get; set; } }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public enum VideoSource { VideoClip, Url }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
        public string url { get; set; }
        public VideoSource source { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; }
        public Texture targetTexture { get; set; }
        public Texture texture => targetTexture ?? new Texture2D(128, 128);
        public double time { get; set; }
        /// <summary>
        /// Preparing finishes at once here; Unity prepares in the background, turns isPrepared true
        /// later and raises prepareCompleted.
        /// </summary>
        public void Prepare() => isPrepared = true;
        public void Play() { isPrepared = true; isPlaying = true; }
        public void Pause() => isPlaying = false;
        public void Stop() { isPlaying = false; time = 0; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

    public static class Analytics
    {
        /// <summary>Host: every event posted, name and data.</summary>
        public static readonly List<(string name, IDictionary<string, object> data)> Events = new List<(string, IDictionary<string, object>)>();
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data = null)
        {
            Events.Add((name, data));
            Debug.Log("Analytics: " + name + (data == null ? "" : " " + string.Join(", ", data)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    class LocalUser : ILocalUser
    {
        public string id => SystemInfo.deviceUniqueIdentifier;
        public string userName => "Player";
        public bool authenticated { get; private set; }
        public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform { public static void ShowDefaultAchievementCompletionBanner(bool value) { } }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>Game Center's local user: authenticates as a local id.</summary>
        public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();
    }
}
