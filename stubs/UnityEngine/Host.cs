// Stand-in for the Unity engine (not on any registry here, and it can't run here): the player
// loop. Host is not Unity API: it is what the host program calls where Unity would run the game
// itself (the build settings' scenes, prefab assets, one frame at a time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public int frame;
        }

        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static bool loading;
        internal static SceneManagement.Scene activeScene;
        static bool inFrame;
        static int frameCount;
        static int pendingLoad = -1;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Adds a scene to the build settings: its builder makes the scene's objects.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>A prefab asset: outside the scene, it gets no messages and Find doesn't see it.</summary>
        public static GameObject Prefab(string name, params Type[] components) => new GameObject(name, true, components);

        /// <summary>Forgets every scene, object, saved pref and input state.</summary>
        public static void Reset()
        {
            objects.Clear();
            pendingDestroy.Clear();
            routines.Clear();
            scenes.Clear();
            PlayerPrefs.values.Clear();
            Time.time = 0;
            Input.touches = new Touch[0];
            Input.mousePosition = Vector3.zero;
            Input.mouseButtons = new bool[3];
            pendingLoad = -1;
        }

        /// <summary>One pass of the player loop: Start, Update, coroutines, then destroys and a
        /// pending scene load.</summary>
        public static void RunFrame(float deltaTime)
        {
            inFrame = true;
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var scripts = objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in scripts)
            {
                if (Runs(mb) && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in scripts)
            {
                if (Runs(mb) && mb.started)
                {
                    Send(mb, "Update");
                }
            }
            foreach (Routine r in routines.ToList())
            {
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                }
                else if (r.frame < frameCount && Time.time >= r.resumeAt && !Step(r))
                {
                    routines.Remove(r);
                }
            }
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                list.ForEach(Kill);
            }
            inFrame = false;
            if (pendingLoad >= 0)
            {
                Load(pendingLoad);
            }
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;

        internal static bool Step(Routine r)
        {
            if (!r.body.MoveNext())
            {
                return false;
            }
            r.frame = frameCount;
            // Any yielded value other than WaitForSeconds resumes on the next frame here, unlike
            // Unity, where yielding a started Coroutine waits until that coroutine finishes.
            r.resumeAt = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
            return true;
        }

        internal static void RequestLoad(int index)
        {
            pendingLoad = index;
            if (!inFrame)
            {
                Load(index);
            }
        }

        /// <summary>Unloads the scene, builds the next one whole, then Awake/OnEnable and
        /// OnLevelWasLoaded; Start comes before the first Update.</summary>
        static void Load(int index)
        {
            pendingLoad = -1;
            objects.Where(g => g.transform.parent is null).ToList().ForEach(Kill);
            pendingDestroy.Clear();
            routines.Clear();
            activeScene = new SceneManagement.Scene { name = scenes[index].name, buildIndex = index };
            loading = true;
            scenes[index].build();
            loading = false;
            objects.Where(g => g.transform.parent is null).ToList().ForEach(Activate);
            foreach (MonoBehaviour mb in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (Runs(mb))
                {
                    Send(mb, "OnLevelWasLoaded", index);
                }
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed)
            {
                Send(mb, "OnEnable");
            }
        }

        internal static void Activate(GameObject g)
        {
            if (!g.activeInHierarchy)
            {
                return;
            }
            g.components.OfType<MonoBehaviour>().ToList().ForEach(Wake);
            foreach (Transform child in g.transform)
            {
                Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.awoken && mb.enabled)
                {
                    Send(mb, "OnDisable");
                }
            }
            foreach (Transform child in g.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        static void Kill(Object o)
        {
            if (o is Component c)
            {
                if (c.destroyed)
                {
                    return;
                }
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy)
                {
                    Send(mb, "OnDisable");
                }
                // Destroying a script here sends OnDisable but never OnDestroy, and MarkDestroyed
                // sends nothing to a destroyed object's children either, unlike Unity, which calls
                // OnDestroy on each destroyed script that had been awoken.
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var g = (GameObject)o;
            if (g.destroyed)
            {
                return;
            }
            if (g.activeInHierarchy)
            {
                Deactivate(g);
            }
            g.transform.parent?.children.Remove(g.transform);
            MarkDestroyed(g);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            foreach (Transform child in g.transform)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        internal static void SetAsset(GameObject g, bool asset)
        {
            if (g.isAsset != asset)
            {
                g.isAsset = asset;
                if (asset)
                {
                    objects.Remove(g);
                }
                else
                {
                    objects.Add(g);
                }
            }
            foreach (Transform child in g.transform)
            {
                SetAsset(child.gameObject, asset);
            }
        }

        /// <summary>Calls a message method, public or private, declared on the script's class or
        /// a base class. An exception is logged and the game goes on, as in Unity.</summary>
        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                }
                methods[(type, message)] = m;
            }
            if (m == null)
            {
                return;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null
                : new[] { arg == null || ps[0].ParameterType.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, ps[0].ParameterType) };
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false, new Type[] { source.transform.GetType() })
            {
                tag = source.tag,
                active = source.active,
            };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform);
                childCopy.transform.localPosition = child.localPosition;
            }
            return copy;
        }

        /// <summary>Copies what Unity serializes: every field of an engine class, public fields of
        /// a script; references into the copied hierarchy point at the copy.</summary>
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, MapValue(f.GetValue(from), map));
            }
            FillSerializedCollections(to);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A private script field marked SerializeField is not copied here, unlike
                    // Unity's Instantiate, which copies it; only public fields of a script are.
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || t.Assembly == typeof(Host).Assembly))
                    {
                        yield return f;
                    }
                }
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
            {
                return mapped;
            }
            if (value is Array array)
            {
                var a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(MapValue(array.GetValue(i), map), i);
                }
                return a;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    l.Add(MapValue(item, map));
                }
                return l;
            }
            return value;
        }

        /// <summary>As Unity's serializer does, a serialized list or array left null is empty.</summary>
        internal static void FillSerializedCollections(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) == null)
                {
                    if (f.FieldType.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    }
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                    }
                }
            }
        }
    }
}
