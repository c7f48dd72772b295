// Stand-in for the Unity engine's own loop (the host's part, not Unity API): the table of scenes
// that Application.LoadLevel builds, and Frame, which runs one frame: Start, Update, physics
// messages, coroutines, destroys and a pending scene load. Prefab templates run nothing and meet
// nothing; Instantiate makes the live copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public double until;
            public int frame;
        }

        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static List<Component> awakeLater;
        static int frameCount;
        internal static int pendingLoad = -1;
        internal static KeyCode[] keysDown = new KeyCode[0];

        public static IReadOnlyList<GameObject> Objects { get { return live; } }

        // Drops every object, saved value and running coroutine: a fresh start of the game.
        public static void Reset()
        {
            foreach (GameObject go in live.ToArray())
                DestroyNow(go);
            routines.Clear();
            doomed.Clear();
            touching.Clear();
            pendingLoad = -1;
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1;
            Time.now = 0;
        }

        // Takes a live object tree out of the scene to serve as a template for Instantiate.
        public static void MakePrefab(GameObject go)
        {
            live.Remove(go);
            go.isPrefab = true;
            foreach (Transform child in go.transform)
                MakePrefab(child.gameObject);
        }

        // Runs one frame of the given length; returns true when it ended by loading a scene.
        public static bool Frame(float seconds, params KeyCode[] keys)
        {
            frameCount++;
            keysDown = keys;
            Time.deltaTime = seconds * Time.timeScale;
            Time.now += Time.deltaTime;
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.started && Alive(mb))
                {
                    mb.started = true;
                    Call(mb, "Start", new object[0]);
                }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && Alive(mb))
                    Call(mb, "Update", new object[0]);
            // Contacts are checked after every Update, whereas in Unity the physics step and its
            // trigger and collision messages come before Update in each frame.
            Contacts();
            foreach (Routine r in routines.ToArray())
                if (!Alive(r.owner))
                    routines.Remove(r);
                else if (r.frame < frameCount && Time.now >= r.until - 1e-4)
                    Advance(r);
            foreach (Object obj in doomed.ToArray())
                DestroyNow(obj);
            doomed.Clear();
            keysDown = new KeyCode[0];
            if (pendingLoad < 0)
                return false;
            Load(pendingLoad);
            return true;
        }

        static void Load(int level)
        {
            pendingLoad = -1;
            foreach (GameObject go in live.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad)
                    DestroyNow(go);
            routines.RemoveAll(r => !Alive(r.owner));
            Application.loadedLevel = level;
            awakeLater = new List<Component>();
            scenes[level]();
            List<Component> created = awakeLater;
            awakeLater = null;
            foreach (Component c in created)
                Awake(c);
        }

        static bool Alive(Component c) { return !c.destroyed && !c.gameObject.isPrefab && c.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours() { return live.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList(); }

        static IEnumerable<Collider> Colliders() { return live.SelectMany(go => go.components.OfType<Collider>()).Where(Alive).ToList(); }

        internal static void Register(GameObject go) { live.Add(go); }

        // While a scene is being built, Awake waits until all its objects and fields are set.
        internal static void Awake(Component c)
        {
            if (awakeLater != null)
                awakeLater.Add(c);
            else if (c is MonoBehaviour mb && !c.gameObject.isPrefab)
                Call(mb, "Awake", new object[0]);
        }

        internal static MethodInfo Method(Type type, string name, int argc)
        {
            if (!methods.TryGetValue((type, name, argc), out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
                methods[(type, name, argc)] = found;
            }
            return found;
        }

        static bool Call(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo method = Method(mb.GetType(), name, args.Length);
            if (method == null)
                return false;
            try
            {
                if (method.Invoke(mb, args) is IEnumerator routine)
                    StartRoutine(mb, null, routine);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("[error] " + e.InnerException);
            }
            return true;
        }

        internal static void Send(GameObject go, string name, object[] args, SendMessageOptions options)
        {
            bool received = false;
            if (go.activeInHierarchy)
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    received |= Call(mb, name, args ?? new object[0]);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Console.WriteLine("[error] SendMessage " + name + " has no receiver");
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, string name, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, name = name, body = body };
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        internal static void StopRoutines(MonoBehaviour owner, string name) { routines.RemoveAll(r => r.owner == owner && r.name == name); }

        static void Advance(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Console.WriteLine("[error] " + e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.frame = frameCount;
            // Only WaitForSeconds sets a wait here. Any other yielded value resumes the routine in
            // the next frame, including the empty Coroutine that StartRoutine returns. Unity
            // instead holds an outer coroutine until a yielded coroutine has finished.
            r.until = r.body.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
        }

        internal static void Destroy(Object obj) { doomed.Add(obj); }

        /// <summary>
        /// No OnDisable or OnDestroy is sent to the behaviours being removed, unlike Unity, which
        /// calls both when an object is destroyed.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform)
                    DestroyNow(child.gameObject);
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                foreach (Component c in go.components)
                    c.destroyed = true;
                live.Remove(go);
            }
            obj.destroyed = true;
        }

        // Builds a copy of the object's whole tree: public fields are copied (references inside
        // the tree point at the copy), private fields start fresh, then Awake runs on the copy.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.transform.localPos = position ?? source.transform.position;
            copy.transform.localRot = rotation ?? source.transform.rotation;
            // Remap gives arrays a shallow copy, but a List or any other reference held in a
            // public field is shared with the original. Unity's Instantiate gives a serialized
            // List its own copy.
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
            foreach (Object c in map.Values)
                if (c is Component component && !(c is Transform))
                    Awake(component);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                Component fresh = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(fresh);
                map[c] = fresh;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
                childCopy.transform.localPos = child.localPos;
                childCopy.transform.localRot = child.localRot;
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj && map.TryGetValue(obj, out Object mapped))
                return mapped;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        // A moving object (CharacterController or Rigidbody) that starts to overlap another
        // collider sends OnTriggerEnter to both when either is a trigger, else OnCollisionEnter.
        static void Contacts()
        {
            // Only Enter messages exist here, never the Stay or Exit messages that Unity also
            // sends. The Collision handed over carries nothing but the other collider.
            List<Collider> colliders = Colliders().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> started = new List<(Collider, Collider)>();
            foreach (Collider a in colliders)
            {
                if (a.GetComponent<CharacterController>() == null && a.GetComponent<Rigidbody>() == null)
                    continue;
                foreach (Collider b in colliders)
                {
                    if (b.gameObject == a.gameObject || !Collider.Overlap(a, a.transform.position, b))
                        continue;
                    var pair = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    if (now.Add(pair) && !touching.Contains(pair))
                        started.Add(pair);
                }
            }
            touching = now;
            foreach ((Collider a, Collider b) in started)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.gameObject, "OnTriggerEnter", new object[] { b }, SendMessageOptions.DontRequireReceiver);
                    Send(b.gameObject, "OnTriggerEnter", new object[] { a }, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    Send(a.gameObject, "OnCollisionEnter", new object[] { new Collision { collider = b } }, SendMessageOptions.DontRequireReceiver);
                    Send(b.gameObject, "OnCollisionEnter", new object[] { new Collision { collider = a } }, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        internal static IEnumerable<Collider> Solids() { return Colliders().Where(c => !c.isTrigger); }
    }
}
