// Stand-in for UnityEngine.Material, Shader, Texture and Sprite (Unity engine): a material keeps the
// properties set on it by name (no shader behind it, so HasProperty means "has been set").
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        internal Renderer Owner; // the renderer that made this copy through Renderer.material
        private readonly Dictionary<string, object> _props;

        public Material(Shader shader) => _props = new Dictionary<string, object>();
        public Material(Material source)
        {
            name = source.name;
            _props = new Dictionary<string, object>(source._props);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public bool HasProperty(string name) => _props.ContainsKey(name);
        private T Get<T>(string name, T fallback) => _props.TryGetValue(name, out object v) && v is T t ? t : fallback;

        public float GetFloat(string name) => Get(name, 0f);
        public void SetFloat(string name, float value) => _props[name] = value;
        public Color GetColor(string name) => Get(name, default(Color));
        public void SetColor(string name, Color value) => _props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTexture(string name, Texture value) => _props[name] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_Offset", new Vector2(0f, 0f));
        public void SetTextureOffset(string name, Vector2 value) => _props[name + "_Offset"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_Scale", new Vector2(1f, 1f));
        public void SetTextureScale(string name, Vector2 value) => _props[name + "_Scale"] = value;
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object { }

    public class Sprite : Object { }
}
