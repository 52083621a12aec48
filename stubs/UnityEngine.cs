// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): objects, game objects, components,
// Instantiate, the life cycle and the frame loop that Unity runs itself and the host drives here (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None, DontSave = 52 }

    public class Object
    {
        internal static readonly List<Object> live = new List<Object>();
        internal bool destroyed;
        public string name;
        public HideFlags hideFlags;

        public Object()
        {
            live.Add(this);
        }

        public static implicit operator bool(Object obj) => !(obj is null) && !obj.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object obj && this == obj;
        public override int GetHashCode() => base.GetHashCode();

        public static T FindObjectOfType<T>() where T : Object
        {
            return live.OfType<T>().FirstOrDefault(obj => !(obj is Component component) || component.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Takes effect at once and calls no OnDestroy, while Unity defers destruction to the end
        /// of the frame and calls OnDestroy on each behaviour.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    Destroy(child.gameObject);
                go.transform.SetParent(null);
                foreach (Component component in go.components)
                    component.Forget();
            }
            else if (obj is Component component)
                component.gameObject.components.Remove(component);
            obj.Forget();
        }

        void Forget()
        {
            destroyed = true;
            live.Remove(this);
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, (Transform)null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Instantiate(original, parent);
            Transform transform = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            // Subtracts only the parent's position, ignoring its rotation and scale, and the
            // rotation is set as local, whereas Unity places the copy at the given world position
            // and rotation.
            transform.localPosition = parent ? position - parent.position : position;
            transform.localRotation = rotation;
            return copy;
        }

        // Copies as Unity does: the whole hierarchy, field values as serialized, references inside it pointed at the copies.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<object, object>();
            if (!(original is GameObject) && !(original is Component))
            {
                var asset = (Object)Activator.CreateInstance(original.GetType());
                CopyFields(original, asset, map);
                asset.name = original.name + "(Clone)";
                return (T)asset;
            }
            GameObject source = (original as Component)?.gameObject ?? original as GameObject;
            GameObject clone = CloneTree(source, map);
            foreach (var pair in map.ToArray())
                if (!(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            clone.name = source.name + "(Clone)";
            clone.hideFlags = source.hideFlags;
            clone.transform.SetParent(parent);
            clone.WakeUp();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name) { activeSelf = source.activeSelf };
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Skip(1))
                map[component] = clone.Attach((Component)Activator.CreateInstance(component.GetType()));
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform);
            return clone;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            // Copies every instance field not marked NonSerialized, private ones and
            // non-serializable types included, whereas Unity copies only public or SerializeField
            // fields of types it can serialize.
            for (Type type = source.GetType(); type != typeof(Object) && type != typeof(object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsNotSerialized)
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value is Object obj)
                return map.TryGetValue(obj, out object copy) ? copy : obj;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value == null || value is string || value.GetType().IsValueType || value is Delegate)
                return value;
            object plain = Activator.CreateInstance(value.GetType());
            CopyFields(value, plain, map);
            return plain;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            WakeUp();
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        // Awake for every behaviour now active in the hierarchy that has not had it yet.
        internal void WakeUp()
        {
            foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>())
                behaviour.WakeUp();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = Attach((Component)Activator.CreateInstance(type));
            (component as MonoBehaviour)?.WakeUp();
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Can return a component on an inactive child, since that list includes inactive ones,
        /// while Unity's GetComponentInChildren skips inactive objects by default.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        // Itself first, then its children depth first, inactive ones included.
        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>();
            go.AddComponent(type == PrimitiveType.Sphere ? typeof(SphereCollider) : typeof(BoxCollider));
            return go;
        }
    }

    public class Component : Object
    {
        [NonSerialized] public GameObject gameObject;

        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;
        public Transform root => parentTransform ? parentTransform.root : this;
        /// <summary>
        /// Sums local positions only, ignoring parent rotation and scale, and cannot be set, while
        /// Unity's position is the fully transformed world position and is settable.
        /// </summary>
        public Vector3 position => parentTransform ? parentTransform.position + localPosition : localPosition;

        public Transform FindChild(string name) => children.FirstOrDefault(child => child.gameObject.name == name);

        /// <summary>
        /// Leaves the local position, rotation and scale as they are, unlike Unity's SetParent,
        /// which by default adjusts them so the world placement stays the same.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        [NonSerialized] bool awake;
        [NonSerialized] bool started;
        [NonSerialized] readonly List<IEnumerator> coroutines = new List<IEnumerator>();

        public void StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)Call(methodName);
            if (routine.MoveNext())
                coroutines.Add(routine);
        }

        object Call(string methodName)
        {
            if (!methods.TryGetValue((GetType(), methodName), out MethodInfo method))
            {
                for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(GetType(), methodName)] = method;
            }
            return method?.Invoke(this, null);
        }

        internal void WakeUp()
        {
            if (awake || !gameObject.activeInHierarchy)
                return;
            awake = true;
            Call("Awake");
        }

        internal void RunFrame()
        {
            // While the object is inactive its coroutines only pause and go on once it is active
            // again, whereas Unity stops them when the GameObject is deactivated.
            if (destroyed || !gameObject.activeInHierarchy)
                return;
            // Besides Awake from WakeUp, only Start and Update are called, with none of Unity's
            // OnEnable, OnDisable, FixedUpdate or LateUpdate.
            if (enabled)
            {
                if (!started)
                {
                    started = true;
                    Call("Start");
                }
                Call("Update");
            }
            // Only a YieldInstruction holds a coroutine back, so a yielded IEnumerator is passed
            // over on the next frame, whereas Unity runs such a nested routine to its end first.
            foreach (IEnumerator routine in coroutines.ToArray())
                if (!(routine.Current is YieldInstruction wait && wait.keepWaiting) && !routine.MoveNext())
                    coroutines.Remove(routine);
        }
    }

    public class YieldInstruction
    {
        internal virtual bool keepWaiting => false;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        readonly float end;

        public WaitForSeconds(float seconds)
        {
            end = Time.time + seconds;
        }

        internal override bool keepWaiting => Time.time < end;
    }

    public sealed class WaitUntil : YieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        internal override bool keepWaiting => !predicate();
    }

    // Stand-in only: the player loop that Unity runs by itself, driven here by the host one frame at a time.
    public static class Engine
    {
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Each frame advances a fixed 0.02 seconds scaled by timeScale, while Unity's
                // deltaTime is the measured length of the frame.
                Time.deltaTime = 0.02f * Time.timeScale;
                Time.time += Time.deltaTime;
                foreach (MonoBehaviour behaviour in Object.live.OfType<MonoBehaviour>().ToArray())
                    behaviour.RunFrame();
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static float timeScale = 1f;
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.live.OfType<T>().ToArray();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity => new Quaternion { w = 1f };

        // Rotation about z, then x, then y, as Unity's Euler.
        public static Quaternion Euler(float x, float y, float z)
        {
            double toHalfRadians = Math.PI / 360.0;
            double sx = Math.Sin(x * toHalfRadians), cx = Math.Cos(x * toHalfRadians);
            double sy = Math.Sin(y * toHalfRadians), cy = Math.Cos(y * toHalfRadians);
            double sz = Math.Sin(z * toHalfRadians), cz = Math.Cos(z * toHalfRadians);
            return new Quaternion
            {
                x = (float)(cy * sx * cz + sy * cx * sz),
                y = (float)(sy * cx * cz - cy * sx * sz),
                z = (float)(cy * cx * sz - sy * sx * cz),
                w = (float)(cy * cx * cz + sy * sx * sz),
            };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black => new Color(0f, 0f, 0f);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Only raises sceneLoaded, at once and with an empty Scene, while Unity first destroys the
        /// current scene's objects and loads the named scene.
        /// </summary>
        public static void LoadScene(string sceneName) => sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);
    }
}
