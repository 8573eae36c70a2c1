// Stand-in for the Unity engine (no renderer): the frame loop, messages, coroutines and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Entry of the stand-in engine. Step(dt) runs one frame: Start for new behaviours, FixedUpdate,
    /// physics (Rigidbody velocity moves its transform), Update, coroutines, OnGUI, then
    /// WaitForEndOfFrame coroutines. Reset() unloads (OnDestroy) and drops everything.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Coroutine> routines = new List<Coroutine>();
        static Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        /// <summary>Exceptions thrown by messages and coroutines (logged and swallowed as Unity does).</summary>
        public static List<Exception> Errors = new List<Exception>();
        /// <summary>Texts drawn with GUI.Label during the last OnGUI pass.</summary>
        public static List<string> GuiLabels = new List<string>();

        public static void Step(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Runs(b) && !b.started) { b.started = true; Call(b, "Start", null); }
            // Runs FixedUpdate exactly once per Step, whatever dt is. Unity runs it on its fixed
            // timestep, which can be zero or several times in one frame.
            Each("FixedUpdate");
            foreach (GameObject g in objects.ToArray())
            {
                Rigidbody r = g.activeInHierarchy ? g.GetComponent<Rigidbody>() : null;
                // Only velocity moves the body here. Unity would also apply gravity (on by
                // default) and drag, so a resting Rigidbody stays put in this stub but would fall
                // in Unity.
                if (r != null && r.velocity != Vector3.zero) g.transform.position += r.velocity * dt;
            }
            Each("Update");
            RunRoutines(false);
            GuiLabels.Clear();
            // OnGUI runs once per frame here. Unity calls it at least twice per frame, for the
            // layout event and for the repaint event.
            Each("OnGUI");
            RunRoutines(true);
        }

        public static void Reset()
        {
            // The scene unloads: OnDestroy for each behaviour that woke.
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.awoken && !b.destroyed) Call(b, "OnDestroy", null);
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            Errors.Clear();
            GuiLabels.Clear();
            Resources.cache.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Application.loadedLevelName = "";
            Screen.width = 854;
            Screen.height = 480;
            Input.acceleration = Vector3.zero;
        }

        /// <summary>Makes go a prefab-like template: out of the scene (no messages), active itself, so clones come out active.</summary>
        public static GameObject Prefab(GameObject go)
        {
            bool was = go.activeInHierarchy;
            go.prefab = true;
            go.m_Active = true;
            if (was) ActivationChanged(go, false);
            return go;
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Runs(b) && b.started) Call(b, message, null);
        }

        static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> map;
            if (!messages.TryGetValue(type, out map)) messages[type] = map = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (map.TryGetValue(name, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
            map[name] = found;
            return found;
        }

        /// <summary>Calls a message on b if its type has it (private included); an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new object[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
            }
            object ret;
            try { ret = m.Invoke(b, args); }
            catch (TargetInvocationException e) { Fail(e.InnerException); return; }
            IEnumerator routine = ret as IEnumerator;
            if (routine != null) StartCoroutine(b, routine);
        }

        static void Fail(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.ToString());
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
        }

        /// <summary>go's activeInHierarchy turned to now: Awake, or the coroutines stop, down the tree.</summary>
        internal static void ActivationChanged(GameObject go, bool now)
        {
            foreach (Component c in go.comps.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (now != go.activeInHierarchy) return;
                if (b == null || b.destroyed) continue;
                // Activation here sends only Awake and stops coroutines. This pass sends no
                // OnEnable or OnDisable, which Unity sends whenever a behaviour's object turns
                // active or inactive.
                if (now) Wake(b);
                else if (b.awoken) StopCoroutines(b);
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.m_Active && now == go.activeInHierarchy) ActivationChanged(t.gameObject, now);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in routines.ToArray())
                if (c.owner == owner) { c.done = true; routines.Remove(c); }
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Fail(ex); break; }
                if (!more) { c.stack.Pop(); continue; }
                object y = e.Current;
                IEnumerator inner = y as IEnumerator;
                if (inner != null) { c.stack.Push(inner); continue; }
                c.wait = y;
                c.frame = Time.frameCount;
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null) c.resumeAt = Time.time + w.seconds;
                return;
            }
            c.done = true;
            routines.Remove(c);
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; routines.Remove(c); continue; }
                object w = c.wait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame || Time.frameCount <= c.frame) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= c.resumeAt - 1e-4f;
                else if (w is WWW) ready = ((WWW)w).isDone;
                else ready = true;
                if (ready) Advance(c);
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject;
            if (src == null && original is Component) src = ((Component)original).gameObject;
            if (src == null) return original.ShallowCopy();
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> made = new List<KeyValuePair<Component, Component>>();
            GameObject root = Build(src, null, map, made);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            foreach (KeyValuePair<Component, Component> p in made)
                Copy(p.Key, p.Value, map);
            root.m_Active = false;
            root.SetActive(src.m_Active);
            return (Object)map[original];
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> made)
        {
            GameObject go = new GameObject(src.name, parent == null ? false : src.m_Active);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (parent != null) { go.transform.m_Parent = parent; parent.children.Add(go.transform); }
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = go.AddComponent(c.GetType());
                map[c] = n;
                made.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform t in src.transform.children.ToArray())
                Build(t.gameObject, go.transform, map, made);
            return go;
        }

        // Copies the instance fields (up to Component); references into the copied tree point at the copies.
        static void Copy(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied, private ones included, unless it is marked
                    // NonSerialized or is a delegate. Unity's Instantiate copies only serialized
                    // fields (public or marked SerializeField), so other private fields keep their
                    // initial values in a Unity clone.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object v = f.GetValue(from);
                    // Values that fail Copyable, such as dictionaries or instances of plain
                    // classes, keep whatever the new component's constructor set. Unity would
                    // deep-copy an instance of a Serializable class.
                    if (Copyable(v)) f.SetValue(to, Remap(v, map));
                }
        }

        static bool Copyable(object v)
        {
            if (v == null || v is string || v is Object || v is Array || v.GetType().IsValueType) return true;
            return v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>);
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            object m;
            if (v is Object) return map.TryGetValue(v, out m) ? m : v;
            Array a = v as Array;
            if (a != null)
            {
                Array n = (Array)a.Clone();
                if (a.Rank == 1)
                    for (int i = 0; i < n.Length; i++) n.SetValue(RemapItem(n.GetValue(i), map), i);
                return n;
            }
            IList l = v as IList;
            if (l != null)
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in l) n.Add(RemapItem(o, map));
                return n;
            }
            return v;
        }

        static object RemapItem(object v, Dictionary<object, object> map)
        {
            object m;
            return v is Object && map.TryGetValue(v, out m) ? m : v;
        }
    }
}
