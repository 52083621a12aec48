// Stand-in for Unity's assets and engine components (UnityEngine): materials, meshes, renderers, particles, sound,
// physics values, sprites, and the asset bundle, read here from a plain text list instead of Unity's binary format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public enum FilterMode { Point, Bilinear }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader carrying the given name, whereas Unity returns null for a
        /// shader name it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = new Color(1f, 1f, 1f);
        public int renderQueue = 2000;
        public Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            renderQueue = source.renderQueue;
            properties = new Dictionary<string, object>(source.properties);
        }

        public void SetFloat(string property, float value) => properties[property] = value;
        public void SetInt(string property, int value) => properties[property] = value;
        /// <summary>
        /// Tags and keywords go into the same dictionary as float and int properties, keyed by
        /// their names, while Unity keeps them apart from the properties.
        /// </summary>
        public void SetOverrideTag(string tag, string value) => properties[tag] = value;
        public void EnableKeyword(string keyword) => properties[keyword] = true;
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            // Returns the shared mesh itself, while reading mesh in Unity gives the filter its own
            // copy of the shared mesh on first access.
            get => sharedMesh;
            set => sharedMesh = value;
        }
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];

        public Material material
        {
            // Returns the first material itself, or null when there is none, while Unity's getter
            // hands back an instance copied for this renderer.
            get => materials.FirstOrDefault();
            set => materials = new[] { value };
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Material trailMaterial;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = new Color(1f, 1f, 1f);
        public float startSize = 1f;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public int maxParticles = 1000;
        public float gravityModifier;
        public Vector3 shapeBox = Vector3.one;
        public MinMaxCurve emissionRate = 10f;
        public MinMaxCurve forceX, forceY, forceZ;

        public ShapeModule shape => new ShapeModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };
        public ForceOverLifetimeModule forceOverLifetime => new ForceOverLifetimeModule { system = this };

        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
        }

        public struct ShapeModule
        {
            internal ParticleSystem system;

            public Vector3 box
            {
                get => system.shapeBox;
                set => system.shapeBox = value;
            }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public MinMaxCurve rateOverTime
            {
                get => system.emissionRate;
                set => system.emissionRate = value;
            }
        }

        public struct ForceOverLifetimeModule
        {
            internal ParticleSystem system;

            public MinMaxCurve x
            {
                get => system.forceX;
                set => system.forceX = value;
            }

            public MinMaxCurve y
            {
                get => system.forceY;
                set => system.forceY = value;
            }

            public MinMaxCurve z
            {
                get => system.forceZ;
                set => system.forceZ = value;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    // A one-shot plays for its clip's length; as in Unity it does not move the source's own time.
    public class AudioSource : Behaviour
    {
        [NonSerialized] float oneShotEnd = float.MinValue;
        public float pitch = 1f;
        public float time;

        public bool isPlaying => Time.time < oneShotEnd;

        /// <summary>
        /// The volumeScale argument is ignored here, while Unity scales the clip's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => oneShotEnd = Time.time + clip.length;
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector3 inertiaTensor = Vector3.one;
        public bool isKinematic;

        /// <summary>
        /// Read-only and equal to the transform's position, whereas Unity's Rigidbody.position can
        /// also be set to move the body.
        /// </summary>
        public Vector3 position => transform.position;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
    }

    public class AnimationCurve
    {
        public float timeStart, timeEnd, value;

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => new AnimationCurve { timeStart = timeStart, timeEnd = timeEnd, value = value };
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Texture2D : Object
    {
        public int width, height;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name, texture = texture, rect = rect, pivot = pivot };
    }

    // Each line: "Name, Name: Type Type(field=value,field=value)", '#' starts a comment. An asset type makes assets;
    // component types, or none, make a GameObject, and two more spaces of indent make a child of the line above.
    // A value names an asset of this bundle, a GameObject in the same hierarchy for a component, or a list joined by ';'.
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, Type> types = typeof(Object).Assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(Object))).ToDictionary(type => type.Name);
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            var holder = new GameObject("AssetBundle");
            holder.SetActive(false);
            var parents = new List<Transform> { holder.transform };
            var assignments = new List<Action>();
            foreach (string line in new StreamReader(stream).ReadToEnd().Split('\n'))
            {
                string[] parts = line.Split('#')[0].Trim().Split(':');
                if (parts.Length < 2)
                    continue;
                int depth = (line.Length - line.TrimStart().Length) / 2;
                string[] tokens = parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string name in parts[0].Split(',').Select(part => part.Trim()))
                {
                    GameObject go = null;
                    if (tokens.Length == 0 || typeof(Component).IsAssignableFrom(types[tokens[0].Split('(')[0]]))
                    {
                        go = new GameObject(name);
                        go.transform.SetParent(parents[depth]);
                        parents.RemoveRange(depth + 1, parents.Count - depth - 1);
                        parents.Add(go.transform);
                    }
                    if (depth == 0)
                        bundle.assets[name] = go;
                    foreach (string token in tokens)
                    {
                        string[] typeAndFields = token.TrimEnd(')').Split('(');
                        Type type = types[typeAndFields[0]];
                        object target = go ? go.AddComponent(type) : (bundle.assets[name] = (Object)Activator.CreateInstance(type));
                        ((Object)target).name = name;
                        Transform root = parents.ElementAtOrDefault(1);
                        foreach (string field in typeAndFields.Skip(1).SelectMany(fields => fields.Split(',')))
                        {
                            string[] pair = field.Split('=');
                            assignments.Add(() => target.GetType().GetField(pair[0]).SetValue(target, bundle.Parse(target.GetType().GetField(pair[0]).FieldType, pair[1], root)));
                        }
                    }
                }
            }
            assignments.ForEach(assign => assign());
            return bundle;
        }

        object Parse(Type type, string value, Transform root)
        {
            if (type.IsArray)
            {
                string[] items = value.Split(';');
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                    array.SetValue(Parse(type.GetElementType(), items[i], root), i);
                return array;
            }
            if (type.IsEnum)
                return Enum.Parse(type, value);
            if (typeof(Component).IsAssignableFrom(type))
                return root.GetComponentsInChildren<Transform>().First(child => child.gameObject.name == value).gameObject.GetComponent(type);
            if (typeof(Object).IsAssignableFrom(type))
                return assets[value];
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A name that is not in the bundle throws KeyNotFoundException here, whereas Unity's
        /// LoadAsset returns null for it.
        /// </summary>
        public Object LoadAsset(string name) => assets[name];
    }
}
