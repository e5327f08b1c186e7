// Stand-in for Unity's engine (not Unity's code): the host's side. It runs the frame loop, messages,
// coroutines, Invoke calls, destroys and scene loads, copies objects for Instantiate, and makes prefab
// assets. The tests and the example call Frame, Run, Prefab and Reset here, as Unity's player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class PendingInvoke
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal readonly double due;
            internal PendingInvoke(MonoBehaviour owner, string method, double due) { this.owner = owner; this.method = method; this.due = due; }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Exceptions thrown by the scripts' messages: logged and passed over, as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>A prefab asset: in no scene, it gets no messages and no physics; Instantiate makes live copies.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject g = new GameObject(name);
            g.isAsset = true;
            return g;
        }

        /// <summary>Runs frames of dt seconds for the given time.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            for (int i = Mathf.RoundToInt(seconds / dt); i > 0; i--) Frame(dt);
        }

        /// <summary>One frame: Start, FixedUpdate, physics, Update, coroutines, Invoke calls, LateUpdate, destroys and scene loads.</summary>
        public static void Frame(float dt = 0.02f)
        {
            Time.Advance(dt);
            foreach (MonoBehaviour b in Live())
            {
                if (b.running && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // FixedUpdate and the physics step run exactly once per frame with that frame's
            // deltaTime, even at timeScale 0. Unity runs them on a fixed timestep, zero or more
            // times per frame, and not at all while timeScale is 0.
            Message("FixedUpdate");
            Physics2D.Step(Time.deltaTime);
            Message("Update");
            foreach (Coroutine c in routines.ToArray())
            {
                if (!c.done && Time.frameCount > c.waitFrame && Ready(c)) Advance(c);
            }
            routines.RemoveAll(c => c.done);
            foreach (PendingInvoke i in invokes.ToArray())
            {
                if (i.due > Time.timeAsDouble + 1e-6 || !invokes.Remove(i)) continue;
                if (i.owner) Invoke(i.owner, i.method, null);
            }
            Message("LateUpdate");
            foreach (AudioSource a in components.OfType<AudioSource>().ToArray()) a.Tick(Time.unscaledDeltaTime);
            EndOfFrame();
        }

        /// <summary>Every object destroyed (OnDisable, OnDestroy); time, input, pending calls, errors and scene cleared.</summary>
        public static void Reset(string sceneName = "SampleScene")
        {
            for (int pass = 0; pass < 3 && objects.Count > 0; pass++)
            {
                foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            }
            foreach (GameObject g in objects.ToArray()) Discard(g);
            objects.Clear();
            components.Clear();
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
            Errors.Clear();
            Physics2D.Clear();
            Time.Clear();
            Input.Clear();
            SceneManagement.SceneManager.Clear(sceneName);
        }

        static void Message(string name)
        {
            foreach (MonoBehaviour b in Live())
            {
                if (b.running && b.started) Call(b, name);
            }
        }

        static MonoBehaviour[] Live() { return components.OfType<MonoBehaviour>().ToArray(); }

        static void EndOfFrame()
        {
            while (true)
            {
                int index = destroys.FindIndex(d => d.Value <= Time.timeAsDouble + 1e-6);
                if (index < 0) break;
                Object o = destroys[index].Key;
                destroys.RemoveAt(index);
                DestroyNow(o);
            }
            string scene = SceneManagement.SceneManager.TakePending();
            if (scene == null) return;
            foreach (GameObject g in objects.ToArray())
            {
                if (g.transform.parent == null && !g.isAsset && !g.keptOnLoad) DestroyNow(g);
            }
            SceneManagement.SceneManager.Loaded(scene);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, delay > 0f ? Time.timeAsDouble + delay : double.MinValue));
        }

        static void DestroyNow(Object o)
        {
            if (o.isDestroyed) return;
            GameObject g = o as GameObject;
            // Objects other than GameObjects and components, such as ScriptableObjects, are only
            // marked destroyed here; Unity also sends a ScriptableObject OnDisable and OnDestroy.
            if (g == null && !(o is Component))
            {
                o.isDestroyed = true;
                return;
            }
            List<GameObject> tree = g != null ? Hierarchy(g, true) : new List<GameObject>();
            List<Component> dying = g != null ? tree.SelectMany(x => x.components).ToList() : new List<Component> { (Component)o };
            foreach (Behaviour b in dying.OfType<Behaviour>())
            {
                if (!b.running) continue;
                b.running = false;
                StopRoutines(b as MonoBehaviour, null);
                Call(b, "OnDisable");
            }
            foreach (Behaviour b in dying.OfType<Behaviour>())
            {
                if (b.awoken) Call(b, "OnDestroy");
            }
            if (g != null)
            {
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                foreach (GameObject x in tree) Discard(x);
            }
            else
            {
                Component c = (Component)o;
                c.gameObject.components.Remove(c);
                Forget(c);
            }
        }

        static void Discard(GameObject g)
        {
            g.isDestroyed = true;
            objects.Remove(g);
            foreach (Component c in g.components) Forget(c);
        }

        static void Forget(Component c)
        {
            c.isDestroyed = true;
            components.Remove(c);
            if (c is Behaviour b) b.running = false;
            if (c is MonoBehaviour m)
            {
                StopRoutines(m, null);
                invokes.RemoveAll(i => i.owner == (object)m);
            }
        }

        internal static Component NewComponent(Type type, GameObject g)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = g;
            g.components.Add(c);
            components.Add(c);
            return c;
        }

        /// <summary>OnEnable / OnDisable (and Awake the first time) for the behaviours whose state changed under g.</summary>
        internal static void Refresh(GameObject g)
        {
            foreach (GameObject x in Hierarchy(g, true))
            {
                foreach (Behaviour b in x.components.OfType<Behaviour>().ToArray()) b.UpdateState();
            }
        }

        internal static List<GameObject> Hierarchy(GameObject g, bool includeInactive)
        {
            List<GameObject> list = new List<GameObject> { g };
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Transform child in list[i].transform.children)
                {
                    if (includeInactive || child.gameObject.activeSelf) list.Add(child.gameObject);
                }
            }
            return list;
        }

        internal static Transform TransformOf(Object o)
        {
            return o is GameObject g ? g.transform : ((Component)o).transform;
        }

        internal static T Copy<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject source = TransformOf(original).gameObject;
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) Serialization.CopyFields(pair.Key, pair.Value, map);
            }
            Transform t = copy.transform;
            if (parent != null)
            {
                t.Attach(parent);
            }
            if (place)
            {
                t.position = position;
                t.rotation = rotation;
            }
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name);
            g.tag = source.tag;
            g.layer = source.layer;
            g.SetActiveSilently(source.activeSelf);
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localEulerAngles = source.transform.localEulerAngles;
            g.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform)) map[c] = NewComponent(c.GetType(), g);
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.Attach(g.transform);
            }
            return g;
        }

        internal static void Call(Behaviour b, string name)
        {
            if (b is MonoBehaviour) Invoke(b, name, null);
        }

        internal static object Invoke(object target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, arg);
            return m == null ? null : Run(m, target, arg);
        }

        internal static bool Send(GameObject g, string name, object arg)
        {
            bool received = false;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo m = FindMethod(b.GetType(), name, arg);
                if (m == null) continue;
                received = true;
                Run(m, b, arg);
            }
            return received;
        }

        static object Run(MethodInfo m, object target, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name, object arg)
        {
            string key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().FullName);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && Accepts(m.GetParameters(), arg));
            }
            methods[key] = found;
            return found;
        }

        static bool Accepts(ParameterInfo[] p, object arg)
        {
            if (p.Length == 0) return true;
            if (p.Length > 1) return false;
            return arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner, object key)
        {
            foreach (Coroutine c in routines)
            {
                if (c.owner == (object)owner && (key == null || key == c || key == c.routine || (key as string) == c.methodName && c.methodName != null)) c.done = true;
            }
        }

        static bool Ready(Coroutine c)
        {
            try
            {
                if (c.waiting is WaitForSeconds) return Time.timeAsDouble >= c.resumeAt - 1e-6;
                if (c.waiting is WaitUntil w) return w.predicate();
                if (c.waiting is Coroutine other) return other.done;
                // Any other yielded value, including WaitForEndOfFrame and WaitForFixedUpdate,
                // resumes on the next frame after Update here. Unity resumes those at the end of
                // the current frame and after FixedUpdate.
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return false;
            }
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            c.waiting = c.routine.Current;
            c.waitFrame = Time.frameCount;
            if (c.waiting is WaitForSeconds w) c.resumeAt = Time.timeAsDouble + w.seconds;
        }
    }

    /// <summary>Unity's serialized fields: their defaults when a component or asset is made, and their copies for Instantiate.</summary>
    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every public or SerializeField instance field counts, whatever its type;
                    // Unity skips fields whose types it cannot serialize, such as dictionaries.
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly) list.Add(f);
                }
            }
            return cache[type] = list.ToArray();
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        internal static void FillDefaults(object target, int depth = 0)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                object value = Default(f.FieldType, depth);
                if (value != null) f.SetValue(target, value);
            }
        }

        static object Default(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t == typeof(AnimationCurve) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return Activator.CreateInstance(t);
            // Nested serializable classes are built only down to depth 7 here, while Unity's
            // serialization depth limit is 10.
            if (depth < 7 && IsSerializableClass(t))
            {
                object value = Activator.CreateInstance(t, true);
                FillDefaults(value, depth + 1);
                return value;
            }
            return null;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
            FillDefaults(target, depth);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is AnimationCurve curve) return new AnimationCurve(curve.keys);
            // A UnityEvent is replaced by a new empty one, so persistent listeners set on the
            // original are lost; Unity's Instantiate copies them.
            if (value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType());
            if (value is Array array)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) result.Add(CopyValue(item, map, depth));
                return result;
            }
            if (depth < 7 && IsSerializableClass(value.GetType()))
            {
                object result = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, result, map, depth + 1);
                return result;
            }
            // A value of a type Unity would not serialize is passed over as the same reference, so
            // original and copy share it. Unity leaves such a field as the new instance's
            // constructor set it.
            return value;
        }
    }
}
