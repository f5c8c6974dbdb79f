// Stand-in for the Unity engine's API: objects, components, transforms, the camera and the renderers that the scripts query.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public class Object {
        public virtual string name { get; set; }

        /// <summary>A copy of original with its children and components, named "name(Clone)", in the scene.
        /// References to objects inside the copied hierarchy point at their copies.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = original.Copy(copies, null);
            foreach (Component component in copies.Values.OfType<Component>()) {
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType) {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out Object valueCopy)) {
                            field.SetValue(component, valueCopy);
                        }
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (GameObject gameObject in copies.Values.OfType<GameObject>()) {
                SceneManager.objects.Add(gameObject);
            }
            foreach (MonoBehaviour behaviour in copies.Values.OfType<MonoBehaviour>()) {
                SceneManager.Send(behaviour, "Awake");
            }
            return copy;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) {
            SceneManager.destroyed.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj) {
            ((GameObject)obj).keptOnLoad = true;
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal readonly float createdAt = Time.time;

        /// <summary>A new object in the current scene; a RectTransform among the types replaces its Transform.</summary>
        public GameObject(string name, params Type[] componentTypes) : this(name, componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform()) {
            SceneManager.objects.Add(this);
            foreach (Type type in componentTypes.Where(t => !typeof(Transform).IsAssignableFrom(t))) {
                AddComponent(type);
            }
        }

        GameObject(string name, Transform transform) {
            this.name = name;
            this.transform = transform;
            Attach(transform);
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) {
            var component = (Component)Activator.CreateInstance(type);
            Attach(component);
            if (SceneManager.objects.Contains(this)) {
                SceneManager.Send(component, "Awake");
            }
            return component;
        }

        void Attach(Component component) {
            component.gameObject = this;
            components.Add(component);
        }

        /// <summary>The first object of the scene with that name, or null.</summary>
        public static GameObject Find(string name) => SceneManager.objects.FirstOrDefault(o => o.name == name);

        internal IEnumerable<GameObject> SelfAndDescendants() =>
            new[] { this }.Concat(transform.children.SelectMany(child => child.gameObject.SelfAndDescendants()));

        /// <summary>Copies this object, its components and its children, each copy recorded against its original.</summary>
        internal GameObject Copy(Dictionary<Object, Object> copies, Transform parentCopy) {
            Transform transformCopy = transform.Copy(parentCopy);
            var copy = new GameObject(name, transformCopy) { tag = tag };
            copies[this] = copy;
            copies[transform] = transformCopy;
            foreach (Component component in components.Skip(1)) {
                Component componentCopy = component.Clone();
                copy.Attach(componentCopy);
                copies[component] = componentCopy;
            }
            foreach (Transform child in transform.children) {
                child.gameObject.Copy(copies, transformCopy);
            }
            return copy;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        /// <summary>Calls the method once, after delay seconds of game time.</summary>
        public void Invoke(string methodName, float delay) {
            SceneManager.invokes.Add((this, methodName, Time.time + delay));
        }
    }

    /// <summary>Children follow their parent's position and rotation; a root's position is stored as given.</summary>
    public class Transform : Component {
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        /// <summary>Setting it keeps the world position and rotation.</summary>
        public Transform parent {
            get => parentTransform;
            set {
                Vector3 keptPosition = position;
                Quaternion keptRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = keptPosition;
                rotation = keptRotation;
            }
        }

        public Vector3 right => rotation * Vector3.right;

        /// <summary>A copy with the same local values under parentCopy, without children yet.</summary>
        internal Transform Copy(Transform parentCopy) {
            var copy = (Transform)Clone();
            copy.parentTransform = parentCopy;
            copy.children = new List<Transform>();
            parentCopy?.children.Add(copy);
            return copy;
        }
        public Transform GetChild(int index) => children[index];

        /// <summary>Turns by the angles in degrees about the local axes.</summary>
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        /// <summary>Points the forward axis at the target, the up axis toward the world's up.</summary>
        public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position, Vector3.up);
    }

    public class RectTransform : Transform {
        public Vector2 anchoredPosition, sizeDelta;
    }

    /// <summary>An orthographic camera looking along z from its transform's position.</summary>
    public class Camera : Behaviour {
        public float orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The scene's camera.</summary>
        public static Camera main => SceneManager.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 WorldToViewportPoint(Vector3 p) {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }
    }

    public class Canvas : Behaviour { }

    /// <summary>Nothing is drawn; renderers answer where they would be.</summary>
    public class Renderer : Component {
        public bool enabled = true;
        public Material material;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Vector2 size = new Vector2(1, 1);
        public override Bounds bounds => new Bounds(transform.position, new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, 0));
    }

    public class LineRenderer : Renderer {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    /// <summary>Alive until duration seconds of game time have passed since its object was made.</summary>
    public class ParticleSystem : Component {
        public float duration = 1;
        public bool IsAlive() => Time.time - gameObject.createdAt < duration;
    }

    public class Material : Object {
        public Material(string name) { this.name = name; }
    }

    public class Sprite : Object {
        public Sprite(string name) { this.name = name; }
    }
}
