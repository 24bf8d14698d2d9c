// Stand-in for the Unity player itself, the host side outside Unity's API: it registers and
// loads scenes, runs the frame loop (lifecycle calls, fixed steps with physics, coroutines,
// Invoke timers, tweens, destroys, scene loads), copies objects for Instantiate, marks prefabs
// and feeds input in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Tuple<MonoBehaviour, string, double>> invokes = new List<Tuple<MonoBehaviour, string, double>>();
        static readonly List<Tuple<Object, double>> destroys = new List<Tuple<Object, double>>();
        static int building, frame;
        static double fixedTime;
        static string pendingScene;

        public static string SceneName { get; private set; }
        public static bool QuitRequested { get; set; }

        public static void RegisterScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static string SceneAt(int index) { return scenes[index].Key; }

        public static void MarkPrefab(GameObject prefab)
        {
            prefab.isPrefab = true;
        }

        public static void Press(string name) { Input.pressed[name] = 0; }

        public static void SetAxis(string name, float value) { Input.axes[name] = value; }

        public static void Reset()
        {
            Clear();
            scenes.Clear();
            Input.pressed.Clear();
            Input.axes.Clear();
            AdsManager.instance = null;
            PlayerPrefs.Reload();
            Time.timeScale = 1f;
            Time.now = Time.sinceLoad = fixedTime = 0;
            building = frame = 0;
            pendingScene = SceneName = null;
            QuitRequested = false;
        }

        /// <summary>Loads a scene now: the old one's objects go, the builder lays out the new one,
        /// then Awake and OnEnable run for its active objects.</summary>
        public static void LoadScene(string name)
        {
            Action build = scenes.First(s => s.Key == name).Value;
            Clear();
            SceneName = name;
            Time.sinceLoad = 0;
            building++;
            build();
            building--;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList())
                Activate(go);
        }

        /// <summary>Removes every object with what runs on it.</summary>
        static void Clear()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList())
                Remove(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Physics.Reset();
            LeanTween.Clear();
        }

        internal static void RequestLoad(string name) { pendingScene = name; }

        public static IEnumerable<GameObject> ActiveObjects()
        {
            return objects.Where(g => g.activeInHierarchy).ToList();
        }

        public static IEnumerable<Component> Components(GameObject go) { return go.components.ToList(); }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject go in Tree(child.gameObject))
                    yield return go;
        }

        static IEnumerable<Behaviour> LiveBehaviours()
        {
            return ActiveObjects().SelectMany(g => g.components.ToList()).OfType<Behaviour>().Where(b => b.live).ToList();
        }

        /// <summary>Runs one frame of the given real time.</summary>
        public static void Frame(float realSeconds)
        {
            frame++;
            Input.NextFrame();
            float dt = realSeconds * Time.timeScale;
            // Both delta times get the raw scaled step here, so smoothDeltaTime is never smoothed;
            // in Unity it is averaged over recent frames.
            Time.deltaTime = Time.smoothDeltaTime = dt;
            Time.now += dt;
            Time.sinceLoad += dt;
            RunStarts();
            fixedTime += dt;
            // This loop has no cap on fixed steps per frame, so a long frame runs every step that
            // fits in it. Unity limits catch-up steps with Time.maximumDeltaTime.
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (Behaviour b in LiveBehaviours())
                    CallIfLive(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            RunStarts();
            foreach (Behaviour b in LiveBehaviours())
                CallIfLive(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && c.lastFrame != frame && Time.now >= c.resumeAt)
                    Step(c);
            }
            coroutines.RemoveAll(c => c.done || !c.owner);
            foreach (var invoke in invokes.Where(i => Time.now >= i.Item3).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.Item1)
                    Call(invoke.Item1, invoke.Item2, new object[0]);
            }
            LeanTween.Update(dt);
            foreach (var destroy in destroys.Where(d => Time.now >= d.Item2).ToList())
            {
                destroys.Remove(destroy);
                DestroyNow(destroy.Item1);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        /// <summary>Runs frames of the given real time step for the given seconds, or until the
        /// program quits.</summary>
        public static void Run(float seconds, float step = 0.02f)
        {
            for (float t = 0f; t < seconds - 1e-4f && !QuitRequested; t += step)
                Frame(step);
        }

        static void RunStarts()
        {
            foreach (Behaviour b in LiveBehaviours().Where(b => !b.started))
            {
                b.started = true;
                CallIfLive(b, "Start");
            }
        }

        static void CallIfLive(Behaviour b, string method)
        {
            if (b.live && b.gameObject.activeInHierarchy)
                Call(b, method, new object[0]);
        }

        static MethodInfo Find(Type type, string name, int arguments)
        {
            for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == arguments);
                if (m != null)
                    return m;
            }
            return null;
        }

        /// <summary>Calls a method by name as Unity does its messages; an exception is logged and
        /// the frame goes on.</summary>
        internal static object Call(Component target, string name, object[] arguments)
        {
            MethodInfo method = Find(target.GetType(), name, arguments.Length);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + target.GetType().Name + "." + name);
                return null;
            }
        }

        internal static void Send(IEnumerable<GameObject> targets, string name, object argument, SendMessageOptions options)
        {
            bool received = false;
            object[] arguments = argument == null ? new object[0] : new[] { argument };
            foreach (Component c in targets.SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>())
            {
                if (Find(c.GetType(), name, arguments.Length) != null)
                {
                    received = true;
                    Call(c, name, arguments);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void SetLive(Behaviour b, bool live)
        {
            if (b.live == live)
                return;
            b.live = live;
            Call(b, live ? "OnEnable" : "OnDisable", new object[0]);
        }

        /// <summary>Awake, then OnEnable, for each component of the object and its children that is
        /// active in the hierarchy and has not had them yet.</summary>
        internal static void Activate(GameObject root)
        {
            if (building > 0)
                return;
            foreach (GameObject go in Tree(root).Where(g => g.activeInHierarchy).ToList())
            {
                foreach (Component c in go.components.ToList())
                {
                    if (!go.activeInHierarchy || c.destroyed)
                        break;
                    if (!c.awoken)
                    {
                        c.awoken = true;
                        if (c is Behaviour)
                            Call(c, "Awake", new object[0]);
                    }
                    Behaviour b = c as Behaviour;
                    if (b != null && b.enabled)
                        SetLive(b, true);
                }
            }
        }

        static void Deactivate(GameObject root)
        {
            foreach (GameObject go in Tree(root))
            {
                foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
                {
                    SetLive(b, false);
                    StopCoroutines(c => c.owner == b);
                }
            }
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (building > 0 || wasActive == go.activeInHierarchy)
                return;
            if (wasActive)
                Deactivate(go);
            else
                Activate(go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.lastFrame = frame;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message + " in coroutine of " + c.owner.GetType().Name);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.resumeAt = wait == null ? 0 : Time.now + wait.seconds;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.Where(c => which(c)))
                c.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            invokes.Add(Tuple.Create(owner, name, Time.now + time));
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(Tuple.Create(obj, Time.now + t));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                Remove(go);
            }
            else if (component != null)
            {
                Behaviour b = component as Behaviour;
                if (b != null)
                {
                    SetLive(b, false);
                    StopCoroutines(c => c.owner == b);
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Remove(GameObject root)
        {
            if (root.activeInHierarchy)
                Deactivate(root);
            foreach (GameObject go in Tree(root).ToList())
            {
                foreach (Component c in go.components.ToList())
                {
                    if (c is Behaviour && c.awoken)
                        Call(c, "OnDestroy", new object[0]);
                    c.destroyed = true;
                }
                go.destroyed = true;
                objects.Remove(go);
            }
        }

        /// <summary>Instantiate: copies the object with its children and components, then sets
        /// every field; references inside the copied tree point at the copies.</summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<object, object>();
            building++;
            GameObject copy = CopyTree(source, null, map);
            building--;
            // Every instance field declared below Behaviour or Component is copied, including
            // private and [NonSerialized] ones. Unity's Instantiate copies only serialized fields
            // and leaves the others at their constructor and initializer values.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            if (copy.activeInHierarchy)
                Activate(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform.GetType());
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
                map[c] = copy.Attach(c.GetType());
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
            }
            if (source is Behaviour)
                ((Behaviour)target).enabled = ((Behaviour)source).enabled;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            if (value is Object)
                return map.TryGetValue(value, out mapped) ? mapped : value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            Type type = value.GetType();
            if (Attribute.IsDefined(type, typeof(SerializableAttribute)) && type.Assembly != typeof(object).Assembly && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
