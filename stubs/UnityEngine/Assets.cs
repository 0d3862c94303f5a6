// Stand-in for Unity's art assets (Unity engine core): blank placeholders with a name and the values
// set on them; nothing is drawn or played.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
    }
    public class Texture2D : Texture
    {
        private Color[] pixels = new Color[1];
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return block;
        }
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        /// <summary>
        /// Coordinates outside the texture read the wrong pixel or throw here; Unity clamps or
        /// repeats them by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        /// <summary>
        /// Does nothing; Unity uploads the changed pixels to the GPU. Here GetPixel sees changes at
        /// once.
        /// </summary>
        public void Apply() { }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
    }
    public class AudioClip : Object
    {
        /// <summary>
        /// Unity's length is read-only and comes from the clip's audio; here it is a settable one
        /// second.
        /// </summary>
        public float length { get; set; } = 1f;
    }
}

namespace UnityEngine
{
    /// <summary>Holds the colours, floats, vectors and textures set on it, by name or property id.</summary>
    public class Material : Object
    {
        private readonly System.Collections.Generic.Dictionary<int, object> props = new System.Collections.Generic.Dictionary<int, object>();
        public Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source.props) props[p.Key] = p.Value; }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => props[Shader.PropertyToID(name)] = value;
        public void SetColor(int id, Color value) => props[id] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int id) => props.TryGetValue(id, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string name, float value) => props[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => props[id] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => props.TryGetValue(id, out var v) && v is float f ? f : 0f;
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetVector(string name, Vector4 value) => props[Shader.PropertyToID(name)] = value;
        public void SetVector(int id, Vector4 value) => props[id] = value;
        public void SetTexture(string name, Texture value) => props[Shader.PropertyToID(name)] = value;
        public void SetTexture(int id, Texture value) => props[id] = value;
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int id) => props.TryGetValue(id, out var v) ? v as Texture : null;
    }

    /// <summary>Shader names and property ids; global properties are held like a material's.</summary>
    public class Shader : Object
    {
        private static readonly System.Collections.Generic.Dictionary<string, int> ids = new System.Collections.Generic.Dictionary<string, int>();
        private static readonly Material globals = new Material();
        /// <summary>
        /// Always returns a new shader, even for a name that matches none; Unity returns null then.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
            return id;
        }
        public static void SetGlobalVector(string name, Vector4 value) => globals.SetVector(name, value);
        public static void SetGlobalVector(int id, Vector4 value) => globals.SetVector(id, value);
        public static void SetGlobalColor(string name, Color value) => globals.SetColor(name, value);
        public static void SetGlobalColor(int id, Color value) => globals.SetColor(id, value);
        public static void SetGlobalFloat(string name, float value) => globals.SetFloat(name, value);
        public static void SetGlobalFloat(int id, float value) => globals.SetFloat(id, value);
    }
}
