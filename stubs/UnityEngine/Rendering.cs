// Stand-in for Unity's rendering types (Renderer, MeshRenderer, SkinnedMeshRenderer, Material, Shader, Texture, Texture2D, Mesh, MeshFilter, RenderSettings, ParticleSystem, Gizmos): they keep their state (materials and their properties, mesh data, atlas rects, a particle effect's playing time); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        int instancedFor;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                Material[] m = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1];
                m[0] = value;
                shared = m;
            }
        }

        /// <summary>The renderer's own copy of its first material, made on first use as Unity does.</summary>
        public Material material
        {
            get { Instance(); return shared[0]; }
            set { sharedMaterial = value; instancedFor = GetInstanceID(); }
        }

        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
        }

        void Instance()
        {
            if (instancedFor == GetInstanceID() && shared.Length > 0) return;
            Material[] m = new Material[Math.Max(1, shared.Length)];
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null) m[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
            if (m[0] == null) m[0] = new Material(Shader.Find("Diffuse"));
            shared = m;
            instancedFor = GetInstanceID();
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Mesh sharedMesh { get; set; }
        public bool updateWhenOffscreen { get; set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        internal Shader() { }

        /// <summary>Every name is a shader here; the same name gives the same Shader.</summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!known.TryGetValue(name, out s) || !IsAlive(s)) known[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        internal Material() { }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Shader shader { get; set; }
        public Color color { set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public Texture GetTexture(string propertyName) { Texture v; return textures.TryGetValue(propertyName, out v) ? v : null; }
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Uploads the pixels to the graphics card in Unity; there is no card here.</summary>
        public void Apply() { }

        /// <summary>Lays the textures out in rows on the smallest square power-of-two atlas that holds them (scaled down when
        /// even the largest allowed does not), takes that size, and returns each texture's rect in 0..1 atlas coordinates.</summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize = 2048)
        {
            var rects = new Rect[textures.Length];
            for (float scale = 1f; scale > 1e-4f; scale *= 0.5f)
                for (int size = 1; size <= maximumAtlasSize; size *= 2)
                {
                    if (!Layout(textures, padding, size, scale, rects)) continue;
                    width = height = size;
                    for (int i = 0; i < rects.Length; i++)
                        rects[i] = new Rect(rects[i].x / size, rects[i].y / size, rects[i].width / size, rects[i].height / size);
                    return rects;
                }
            return new Rect[textures.Length];
        }

        static bool Layout(Texture2D[] textures, int padding, int size, float scale, Rect[] rects)
        {
            int x = 0, y = 0, row = 0;
            for (int i = 0; i < textures.Length; i++)
            {
                int w = textures[i] != null ? (int)Math.Ceiling(textures[i].width * scale) : 0;
                int h = textures[i] != null ? (int)Math.Ceiling(textures[i].height * scale) : 0;
                if (w > size || h > size) return false;
                if (x + w > size)
                {
                    x = 0;
                    y += row + padding;
                    row = 0;
                }
                if (y + h > size) return false;
                rects[i] = new Rect(x, y, w, h);
                x += w + padding;
                row = Math.Max(row, h);
            }
            return true;
        }
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];
        Matrix4x4[] binds = new Matrix4x4[0];
        BoneWeight[] weights = new BoneWeight[0];

        static T[] Copy<T>(T[] a) { return a != null ? (T[])a.Clone() : new T[0]; }

        public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); } }
        public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
        public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
        public int[] triangles { get { return Copy(tris); } set { tris = Copy(value); } }
        public Matrix4x4[] bindposes { get { return Copy(binds); } set { binds = Copy(value); } }
        public BoneWeight[] boneWeights { get { return Copy(weights); } set { weights = Copy(value); } }

        internal Mesh Duplicate()
        {
            return new Mesh { name = name, verts = Copy(verts), norms = Copy(norms), uvs = Copy(uvs), tris = Copy(tris), binds = Copy(binds), weights = Copy(weights) };
        }

        /// <summary>Replaces this mesh's geometry with all the given meshes, moved by their matrices, as one submesh.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var v = new List<Vector3>();
            var n = new List<Vector3>();
            var u = new List<Vector2>();
            var t = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = v.Count;
                foreach (Vector3 p in ci.mesh.verts) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
                foreach (Vector3 d in ci.mesh.norms) n.Add(useMatrices ? ci.transform.MultiplyVector(d).normalized : d);
                u.AddRange(ci.mesh.uvs);
                foreach (int i in ci.mesh.tris) t.Add(i + offset);
            }
            verts = v.ToArray();
            norms = n.ToArray();
            uvs = u.ToArray();
            tris = t.ToArray();
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        int instancedFor;

        /// <summary>The filter's own copy of its mesh, made on first use (a new empty mesh when it has none), as Unity does.</summary>
        public Mesh mesh
        {
            get
            {
                if (instancedFor != GetInstanceID() || shared == null)
                {
                    shared = shared != null ? shared.Duplicate() : new Mesh();
                    instancedFor = GetInstanceID();
                }
                return shared;
            }
            set { shared = value; instancedFor = GetInstanceID(); }
        }

        /// <summary>The mesh as assigned, which others may share; reading it makes no copy.</summary>
        public Mesh sharedMesh { get { return shared; } set { shared = value; instancedFor = 0; } }
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.gray;
    }

    /// <summary>Plays for its duration after Play (for ever when looping) in scaled time; no particles exist.</summary>
    public class ParticleSystem : Component, IEngineTick
    {
        bool playing;

        public float duration { get; set; } = 1f;
        public bool loop { get; set; } = true;
        public float startSize { get; set; } = 1f;
        public float time { get; set; }
        public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (p.playing) continue;
                p.playing = true;
                p.time = 0f;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren)) p.playing = false;
        }

        void IEngineTick.EngineTick()
        {
            if (!playing) return;
            time += Time.deltaTime;
            if (time < duration) return;
            if (loop && duration > 0f) time %= duration;
            else playing = false;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>Draws in the editor's scene view in Unity; there is no view here.</summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
