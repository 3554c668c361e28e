// Stand-in for the Unity engine's rendering holders: Shader, Material, Texture, Texture2D, Font,
// Renderer, LineRenderer and Light keep what is set on them; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        public bool isSupported
        {
            // Always true here, whereas Unity reports whether the shader can run on the current
            // graphics hardware.
            get { return true; }
        }

        /// <summary>
        /// One shader per name.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader;
            // An unknown name creates and caches a new shader here, whereas Unity returns null
            // when it finds no shader of that name.
            if (!_shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                _shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
        }

        /// <summary>
        /// The contents are ignored here and the shader stays null, whereas Unity builds the
        /// material's shader from this source.
        /// </summary>
        public Material(string contents)
        {
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string propertyName)
        {
            Color value;
            return _colors.TryGetValue(propertyName, out value) ? value : new Color(1, 1, 1, 1);
        }

        public void SetColor(string propertyName, Color color)
        {
            _colors[propertyName] = color;
        }

        public float GetFloat(string propertyName)
        {
            float value;
            return _floats.TryGetValue(propertyName, out value) ? value : 0;
        }

        public void SetFloat(string propertyName, float value)
        {
            _floats[propertyName] = value;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Font : Object
    {
    }

    /// <summary>
    /// Reading material or materials first gives this renderer its own copies of the shared
    /// materials, as in the engine.
    /// </summary>
    public class Renderer : Behaviour
    {
        private Material[] _materials = new Material[0];
        private bool _ownsMaterials;

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { _SetFirst(value, false); }
        }

        public Material material
        {
            get
            {
                _OwnMaterials();
                return sharedMaterial;
            }
            set { _SetFirst(value, true); }
        }

        public Material[] materials
        {
            get
            {
                _OwnMaterials();
                return (Material[])_materials.Clone();
            }
            set
            {
                _materials = (Material[])value.Clone();
                _ownsMaterials = true;
            }
        }

        private void _SetFirst(Material value, bool owned)
        {
            if (_materials.Length == 0)
            {
                _materials = new Material[1];
            }
            _materials[0] = value;
            _ownsMaterials = owned;
        }

        private void _OwnMaterials()
        {
            if (_ownsMaterials)
            {
                return;
            }
            for (int i = 0; i < _materials.Length; i++)
            {
                if (_materials[i] != null)
                {
                    _materials[i] = new Material(_materials[i]);
                }
            }
            _ownsMaterials = true;
        }
    }

    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> _positions = new List<Vector3>();

        public void SetPosition(int index, Vector3 position)
        {
            // An index past the end grows the list with zero points here, whereas Unity keeps the
            // position count fixed and rejects an index outside it.
            while (_positions.Count <= index)
            {
                _positions.Add(Vector3.zero);
            }
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
        }
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft,
    }

    public class Light : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public float intensity = 1;
        public LightShadows shadows;
        public float shadowStrength = 1;
        public int cullingMask = -1;
    }
}
