// Stand-in for the Unity engine (not on any registry here, and it can't run here): objects,
// components and the transform hierarchy, with Unity's destroyed-object null, Instantiate that
// copies a hierarchy, and Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        internal virtual bool IsDead => destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDead, bNull = b is null || b.IsDead;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsDead;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>Copies the whole hierarchy into the scene; Awake and OnEnable run at once.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Host.CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component c)
                {
                    Host.CopyFields(c, (Component)pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (!Host.loading)
            {
                Host.Activate(copy);
            }
            return (T)map[original];
        }

        /// <summary>Removes the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Host.pendingDestroy.Add(obj);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            return Host.objects.Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        [NonSerialized] internal bool active = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components) : this(name, false, components) { }

        internal GameObject(string name, bool asset, Type[] types)
        {
            this.name = name;
            isAsset = asset;
            if (!asset)
            {
                Host.objects.Add(this);
            }
            transform = (Transform)AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(t);
            }
        }

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (isAsset || Host.loading || destroyed)
            {
                return;
            }
            if (!was && activeInHierarchy)
            {
                Host.Activate(this);
            }
            else if (was && !activeInHierarchy)
            {
                Host.Deactivate(this);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Inactive objects are searched and matched here too, unlike Unity, whose default
        /// GetComponentInChildren skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found != null)
                {
                    break;
                }
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            Host.FillSerializedCollections(c);
            if (c is MonoBehaviour mb && !isAsset && !Host.loading && activeInHierarchy)
            {
                Host.Wake(mb);
            }
            return c;
        }

        /// <summary>Calls the named method, public or private, on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                Host.Send(mb, methodName, value);
            }
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// A tag that is not defined just gives an empty array here (and null from
        /// FindGameObjectWithTag), unlike Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        internal override bool IsDead => destroyed || owner.destroyed;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && owner.activeInHierarchy && !Host.loading)
                {
                    Host.Send(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        /// <summary>Runs up to the first yield now, then on from each yield in later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var r = new Host.Routine { owner = this, body = routine };
            if (Host.Step(r))
            {
                Host.routines.Add(r);
            }
            return new Coroutine();
        }
    }

    /// <summary>Hierarchy and placement. Position is the parent's position plus localPosition;
    /// rotation is about z only.</summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal float localAngle;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>Keeps the child's world position, as Unity does.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
            Host.SetAsset(gameObject, newParent != null && newParent.gameObject.isAsset);
        }

        public Vector3 position
        {
            // Only the parent's position is added: its rotation and scale are ignored, unlike
            // Unity, where a parent's rotation and localScale also move the child. For example,
            // under a parent at (2, 0) turned 90 degrees, a localPosition of (1, 0) gives (3, 0)
            // here, where Unity gives (2, 1).
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        float angle => (parentTransform is null ? 0 : parentTransform.angle) + localAngle;

        public Vector3 eulerAngles
        {
            // x and y are always 0 and the angle is wrapped into 0 to 360, so -90 reads back as
            // 270; Unity keeps all three axes.
            get => new Vector3(0, 0, ((angle % 360) + 360) % 360);
            set => localAngle += value.z - angle;
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, angle);
            set => eulerAngles = new Vector3(0, 0, value.z);
        }

        public void Rotate(Vector3 eulers) => localAngle += eulers.z;
        public void Rotate(float x, float y, float z) => localAngle += z;

        public Vector3 right => new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);

        public Vector3 up
        {
            get => new Vector3(-Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0);
            set => eulerAngles = new Vector3(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg - 90);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, sizeDelta;
    }
}
