// Stand-in for the engine's rendering and sound (UnityEngine): renderers and materials hold their
// state and draw nothing; sprites and textures are blank; an AudioSource is playing for its clip's
// length in simulated time and makes no sound; the cloth simulation only keeps its settings.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly HashSet<string> keywords = new HashSet<string>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color color = Color.white;
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            keywords.UnionWith(source.keywords);
            foreach (var c in source.colors) colors[c.Key] = c.Value;
        }
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool instanced;
        /// <summary>This renderer's own copy of its material, made on first use, as the engine does.</summary>
        public Material material
        {
            get
            {
                if (!instanced) sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                instanced = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = true; }
        }
        public void SetMaterials(List<Material> materials) => material = materials.FirstOrDefault();
    }

    public class MeshRenderer : Renderer { }

    public class Sprite : Object { }
    public class Texture2D : Object { }

    public class Cloth : Component
    {
        public bool enabled = true;
        public Vector3 externalAcceleration;
    }

    /// <summary>Editor drawing: does nothing here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
        public AudioClip() { }
        /// <summary>Host API: a clip of the given length in seconds (there are no samples).</summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public static class AudioSettings
    {
        public static double dspTime => Time.time;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        public float time;
        bool playing;
        float startedAt;
        double? endAt;
        internal readonly List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying => playing && clip != null && (endAt.HasValue ? Time.time < endAt.Value
            : loop || Time.time - startedAt < clip.length - time);

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
            endAt = null;
        }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip oneShot) => oneShots.Add(oneShot);
        public void SetScheduledEndTime(double end) => endAt = end;
    }
}
