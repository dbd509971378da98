// Stands in for the Unity engine's player loop: the scene, the messages it sends to MonoBehaviours,
// coroutines, Invoke, Instantiate/Destroy and the placeholder rules for the absent prefabs and art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Engine
    {
        // length given to a placeholder's array fields of objects (the editor's wiring is absent)
        internal const int DefaultArrayLength = 6;
        const int MaxFillDepth = 4;
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        static readonly List<Action> queued = new List<Action>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        static readonly List<Type> filling = new List<Type>();

        internal static int frame;
        internal static double time;
        internal static float deltaTime;
        internal static int requestsInFlight;

        internal sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal float rate;
        }

        sealed class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        // ---- the frame loop ----

        internal static void Frame(float dt)
        {
            // Unity's player loop never holds a frame for network requests. This stub waits up to
            // 10 seconds, while requestsInFlight is above zero, before it starts the frame.
            DateTime limit = DateTime.Now.AddSeconds(10);
            while (Volatile.Read(ref requestsInFlight) > 0 && DateTime.Now < limit) Thread.Sleep(2);
            frame++;
            time += dt;
            deltaTime = dt;
            Input.BeginFrame();
            Action[] messages;
            lock (queued) { messages = queued.ToArray(); queued.Clear(); }
            foreach (Action a in messages) Guard(a);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.live && !mb.started) { mb.started = true; Message(mb, "Start", null, false); }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.live && mb.started) Message(mb, "Update", null, false);
            RunInvokes();
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && Ready(co)) Step(co);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.live && mb.started) Message(mb, "LateUpdate", null, false);
            foreach (KeyValuePair<Object, double> p in pendingDestroys.ToArray())
                if (p.Value <= time + 1e-6) { pendingDestroys.Remove(p); DestroyNow(p.Key); }
            Input.EndFrame();
        }

        // something the device side hands to the game; it arrives at the start of the next frame
        internal static void Queue(Action a) { lock (queued) queued.Add(a); }

        internal static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToArray())
                if (!go.destroyed && go.tr.parentTr == null) DestroyNow(go);
            sceneObjects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear();
            lock (queued) queued.Clear();
            frame = 0; time = 0; deltaTime = 0;
        }

        internal static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { LogException(e); }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            lock (Host.Errors) Host.Errors.Add(e);
            Console.WriteLine("Exception: " + e);
        }

        // ---- messages ----

        static MethodInfo[] Methods(Type type, string name)
        {
            lock (methodCache)
            {
                Dictionary<string, MethodInfo[]> byName;
                if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
                MethodInfo[] found;
                if (byName.TryGetValue(name, out found)) return found;
                found = new MethodInfo[0];
                // the most derived class that declares the name hides the rest, whatever its access
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = Array.FindAll(t.GetMethods(Declared), m => m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= 1);
                    if (found.Length > 0) break;
                }
                return byName[name] = found;
            }
        }

        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            MethodInfo[] ms = Methods(type, name);
            if (ms.Length == 0) return null;
            foreach (MethodInfo m in ms) if (m.GetParameters().Length == (withArg ? 1 : 0)) return m;
            return ms[0];
        }

        internal static object CallMethod(MonoBehaviour target, string name, object value, bool hasValue)
        {
            MethodInfo m = FindMethod(target.GetType(), name, hasValue);
            if (m == null) { Debug.LogError("Method " + name + " not found on " + target.GetType().Name); return null; }
            return Call(target, m, value, hasValue);
        }

        static object Call(object target, MethodInfo m, object value, bool hasValue)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new object[] { hasValue ? value : pt.IsValueType ? Activator.CreateInstance(pt) : null };
            }
            try { return m.Invoke(target, args); }
            catch (Exception e) { LogException(e); return null; }
        }

        static void Message(MonoBehaviour mb, string name, object value, bool hasValue)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, hasValue);
            if (m == null) return;
            IEnumerator routine = Call(mb, m, value, hasValue) as IEnumerator;
            if (routine != null) StartCoroutine(mb, routine, null);
        }

        internal static bool SendTo(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed || FindMethod(mb.GetType(), name, value != null) == null) continue;
                received = true;
                Message(mb, name, value, value != null);
            }
            return received;
        }

        // OnApplicationPause and the like: sent to every live behaviour
        internal static void SendToAll(string name, object value)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.live) Message(mb, name, value, true);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake", null, false); }
            if (!mb.destroyed && !mb.live && mb.enabledFlag && mb.go.activeInHierarchy)
            {
                mb.live = true;
                Message(mb, "OnEnable", null, false);
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Message(mb, "OnDisable", null, false);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.asset || go.destroyed || was == go.activeInHierarchy) return;
            bool now = !was;
            foreach (GameObject g in Subtree(go, false))
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed) continue;
                    if (now) Wake(mb);
                    else { Sleep(mb); StopCoroutines(mb, co => true); }
                }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.go == null || mb.go.asset || mb.destroyed) return;
            if (mb.enabledFlag) { if (mb.go.activeInHierarchy) Wake(mb); }
            else Sleep(mb);
        }

        // the object and its descendants; unless all, children that are inactive themselves (and theirs) are left out
        internal static List<GameObject> Subtree(GameObject root, bool all)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(root, all, list);
            return list;
        }

        static void AddSubtree(GameObject go, bool all, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform c in go.tr.children.ToArray())
                if (all || c.go.activeSelfFlag) AddSubtree(c.go, all, list);
        }

        // ---- components and the hierarchy ----

        internal static bool CanCreate(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform);
        }

        static bool IsUnityType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.destroyed || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(RectTransform) || type.Namespace == "UnityEngine.UI" || type == typeof(Canvas)) MakeRect(go);
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.tr;
            Component c = NewComponent(type);
            c.go = go;
            go.components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !go.asset) behaviours.Add(mb);
            if (go.placeholder) Fill(c);
            if (mb != null && !go.asset && go.activeInHierarchy) Wake(mb);
            return c;
        }

        // Unity makes a script that has no parameterless constructor too, with only the engine's part constructed
        static Component NewComponent(Type type)
        {
            if (type.GetConstructor(Declared, null, Type.EmptyTypes, null) != null) return (Component)Activator.CreateInstance(type, true);
            Component c = (Component)FormatterServices.GetUninitializedObject(type);
            typeof(MonoBehaviour).GetConstructor(Type.EmptyTypes).Invoke(c, null);
            return c;
        }

        static void MakeRect(GameObject go)
        {
            Transform old = go.tr;
            if (old is RectTransform) return;
            RectTransform r = new RectTransform();
            r.go = go;
            r.CopyFrom(old);
            r.parentTr = old.parentTr;
            if (old.parentTr != null) old.parentTr.children[old.parentTr.children.IndexOf(old)] = r;
            r.children.AddRange(old.children);
            foreach (Transform c in r.children) c.parentTr = r;
            go.components[0] = r;
            go.tr = r;
        }

        // on a placeholder, a missing component is made on the object itself, and a list of them
        // (GetComponentsInChildren) is made up to DefaultArrayLength with blank children, inactive ones counted
        internal static List<Component> Collect(GameObject go, Type type, bool includeInactive, bool firstOnly)
        {
            bool make = go.placeholder && !go.destroyed && CanCreate(type);
            List<Component> list = new List<Component>();
            CollectIn(go, type, includeInactive || make && !firstOnly, firstOnly, list);
            if (make && list.Count == 0) list.Add(go.AddComponent(type));
            while (make && !firstOnly && list.Count < DefaultArrayLength)
                list.Add(NewPlaceholder(type.Name + list.Count, go.tr).AddComponent(type));
            return list;
        }

        internal static void CollectIn(GameObject go, Type type, bool includeInactive, bool firstOnly, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (type.IsInstanceOfType(c)) { list.Add(c); if (firstOnly) return; }
            foreach (Transform t in go.tr.children.ToArray())
            {
                CollectIn(t.go, type, includeInactive, firstOnly, list);
                if (firstOnly && list.Count > 0) return;
            }
        }

        // a path of child names; a placeholder makes the children it lacks
        internal static Transform FindChild(Transform from, string path, bool create)
        {
            Transform cur = from;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in cur.children) if (!c.destroyed && c.go.name == part) { next = c; break; }
                if (next == null)
                {
                    if (!create || !cur.go.placeholder) return null;
                    next = NewPlaceholder(part, cur).tr;
                }
                cur = next;
            }
            return cur;
        }

        internal static GameObject NewPlaceholder(string name, Transform parent)
        {
            GameObject g = new GameObject(name, true, parent != null ? parent.go.asset : true);
            if (parent != null) { g.tr.parentTr = parent; parent.children.Add(g.tr); }
            return g;
        }

        internal static GameObject FindInScene(string name)
        {
            string[] parts = name.Split(new[] { '/' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.destroyed || go.name != parts[0] || !go.activeInHierarchy) continue;
                if (name.StartsWith("/") && go.tr.parentTr != null) continue;
                if (parts.Length == 1) return go;
                Transform t = FindChild(go.tr, parts[1], false);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        // ---- placeholders: the absent editor wiring of public and [SerializeField] fields ----

        static void Fill(Component c)
        {
            Type type = c.GetType();
            if (IsUnityType(type) || filling.Count >= MaxFillDepth || filling.Contains(type)) return;
            filling.Add(type);
            try
            {
                for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Declared))
                        if (IsSerialized(f) && f.GetValue(c) == null)
                        {
                            object blank = Blank(c, f.FieldType, f.Name, t);
                            if (blank != null) f.SetValue(c, blank);
                        }
            }
            finally { filling.RemoveAt(filling.Count - 1); }
        }

        /// <summary>
        /// Unity leaves an unassigned reference field null and gives an unassigned serialized array
        /// or list zero length. On a placeholder this stub fills in values instead: a made child or
        /// component for an object reference, "" for a string, an empty List, and an array of
        /// DefaultArrayLength elements, each blank wherever Blank can make one.
        /// </summary>
        static object Blank(Component owner, Type t, string name, Type declaring)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray)
            {
                Array a = Array.CreateInstance(t.GetElementType(), DefaultArrayLength);
                for (int i = 0; i < a.Length; i++)
                {
                    object v = Blank(owner, t.GetElementType(), name + i, declaring);
                    if (v != null) a.SetValue(v, i);
                }
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t == typeof(GameObject)) return FindChild(owner.transform, name, true).go;
            if (typeof(Component).IsAssignableFrom(t))
            {
                // a page's own kind is set by its code; a script's reference up the hierarchy points at its parent
                if (!CanCreate(t) && t != typeof(Transform) || t.IsAssignableFrom(declaring) || declaring.IsAssignableFrom(t)) return null;
                if (!IsUnityType(t))
                    for (Transform p = owner.transform; p != null; p = p.parentTr)
                        foreach (Component pc in p.go.components) if (t.IsInstanceOfType(pc)) return pc;
                Transform child = FindChild(owner.transform, name, true);
                return t == typeof(Transform) ? child : child.go.GetComponent(t);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                Type made = t == typeof(Texture) ? typeof(Texture2D) : t;
                if (made.IsAbstract) return null;
                Object o = (Object)Activator.CreateInstance(made, true);
                o.name = name;
                return o;
            }
            if (typeof(UnityEventBase).IsAssignableFrom(t) || t == typeof(AnimationCurve)) return Activator.CreateInstance(t, true);
            return null;
        }

        /// <summary>
        /// A field whose type is a [Serializable] class of the game's own counts as not serialized
        /// here. Fill skips it, and Instantiate leaves it as NewComponent made it. Unity serializes
        /// such fields and copies them into the clone.
        /// </summary>
        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType, true);
        }

        static bool SerializableType(Type t, bool collection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return collection && t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return collection && SerializableType(t.GetGenericArguments()[0], false);
            return IsUnityType(t) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.IsValueType || typeof(UnityEventBase).IsAssignableFrom(t) || t == typeof(AnimationCurve));
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if (src == null) return original.CloneAsset();
            Dictionary<object, object> map = new Dictionary<object, object>(new RefEq());
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
                if (p.Key is Component && !(p.Key is Transform)) CopyFields((Component)p.Key, (Component)p.Value, map);
            if (parent != null) { root.tr.parentTr = parent; parent.children.Add(root.tr); }
            if (root.activeInHierarchy)
                foreach (GameObject g in Subtree(root, false))
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour && !c.destroyed) Wake((MonoBehaviour)c);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, src.placeholder, false);
            if (src.tr is RectTransform && !(go.tr is RectTransform)) MakeRect(go);
            go.tr.CopyFrom(src.tr);
            go.activeSelfFlag = src.activeSelfFlag;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.tr] = go.tr;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = NewComponent(c.GetType());
                n.go = go;
                go.components.Add(n);
                if (n is MonoBehaviour) behaviours.Add((MonoBehaviour)n);
                if (n is Behaviour) ((Behaviour)n).enabledFlag = ((Behaviour)c).enabledFlag;
                map[c] = n;
            }
            foreach (Transform child in src.tr.children)
            {
                GameObject cc = CloneTree(child.go, map);
                cc.tr.parentTr = go.tr;
                go.tr.children.Add(cc.tr);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool unity = IsUnityType(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (unity ? !f.IsStatic : IsSerialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            if (v is UnityEventBase)
            {
                // a prefab asset's wiring (a call to a script inside the copied prefab) calls the copy, as Unity's persistent calls do
                UnityEventBase e = (UnityEventBase)Activator.CreateInstance(v.GetType(), true);
                foreach (Delegate d in ((UnityEventBase)v).calls)
                {
                    IntCall c = d.Target as IntCall;
                    Delegate call = c == null ? d : c.call;
                    if (call.Target is Component && ((Component)call.Target).go.asset && map.TryGetValue(call.Target, out mapped))
                    {
                        call = Delegate.CreateDelegate(call.GetType(), mapped, call.Method);
                        e.calls.Add(c == null ? call : (UnityAction)new IntCall((UnityAction<int>)call, c.argument).Invoke);
                    }
                }
                return e;
            }
            Array a = v as Array;
            if (a != null)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v) n.Add(CopyValue(e, map));
                return n;
            }
            if (v is IDictionary)
            {
                IDictionary n = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry e in (IDictionary)v) n[e.Key] = CopyValue(e.Value, map);
                return n;
            }
            return v;
        }

        // ---- Destroy ----

        internal static void DestroyLater(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = Subtree(go, true);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour) Sleep((MonoBehaviour)c);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.awoken && !mb.destroyed) { mb.awoken = false; Message(mb, "OnDestroy", null, false); }
                    }
                if (go.tr.parentTr != null) go.tr.parentTr.children.Remove(go.tr);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components) Forget(c);
                    g.destroyed = true;
                    sceneObjects.Remove(g);
                }
                return;
            }
            Component comp = obj as Component;
            if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (comp is MonoBehaviour)
            {
                MonoBehaviour mb = (MonoBehaviour)comp;
                Sleep(mb);
                if (mb.awoken) { mb.awoken = false; Message(mb, "OnDestroy", null, false); }
            }
            if (comp != null) { comp.go.components.Remove(comp); Forget(comp); }
            obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb == null) return;
            behaviours.Remove(mb);
            StopCoroutines(mb, co => true);
            invokes.RemoveAll(i => i.owner == mb);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner ? owner.name : "") + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == (object)owner && which(co)) { co.done = true; coroutines.Remove(co); }
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.done = true; }
                if (co.done) { coroutines.Remove(co); return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count > 0) continue;
                    co.done = true;
                    coroutines.Remove(co);
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.waitFor = y;
                co.yieldFrame = frame;
                if (y is WaitForSeconds) co.resumeAt = time + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            object y = co.waitFor;
            if (y is WWW) return ((WWW)y).isDone;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (frame <= co.yieldFrame) return false;
            if (y is WaitForSeconds) return time + 1e-6 >= co.resumeAt;
            return true;
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = time + delay, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e) || e.due > time + 1e-6) continue;
                if (e.rate < 0) invokes.Remove(e);
                else e.due += e.rate;
                CallMethod(e.owner, e.method, null, false);
            }
        }
    }
}
