// Stands in for the Unity engine (UnityEngine): objects, game objects, components and the
// transform hierarchy, with Unity's null semantics for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public string name
        {
            get { Component c = this as Component; return c != null && c.gameObject != null ? c.gameObject.name : objectName; }
            set { Component c = this as Component; if (c != null && c.gameObject != null) c.gameObject.name = value; else objectName = value; }
        }

        // destroyed objects, and components made with new (no game object), compare equal to null
        static bool IsNull(Object o) { return (object)o == null || o.destroyed || o is Component && ((Component)o).go == null; }

        public static bool operator ==(Object x, Object y)
        {
            if (IsNull(x) || IsNull(y)) return IsNull(x) && IsNull(y);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { if (obj) Engine.DestroyLater(obj, t); }

        public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }

        /// <summary>
        /// Does nothing here; Unity keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // a copy of an asset (textures, sprites, clips...)
        internal Object CloneAsset() { return (Object)MemberwiseClone(); }
    }

    public sealed class GameObject : Object
    {
        internal Transform tr;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool placeholder;   // stands for an absent prefab/scene object: missing parts are made blank
        internal bool asset;         // a prefab asset: outside the scene, no messages
        string tagName = "Untagged";

        public GameObject(string name) : this(name, false, false) { }

        internal GameObject(string name, bool placeholder, bool asset)
        {
            this.name = name;
            this.placeholder = placeholder;
            this.asset = asset;
            tr = placeholder ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
            if (!asset) Engine.sceneObjects.Add(this);
        }

        public Transform transform { get { return tr; } }

        public GameObject gameObject { get { return this; } }

        public int layer { get; set; }

        /// <summary>
        /// Any tag is accepted here, unlike Unity, whose setter throws for a tag not defined in the
        /// project.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value; } }

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get { return activeSelfFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        [Obsolete("Property camera has been deprecated. Use GetComponent<Camera>() instead.")]
        public Camera camera { get { return GetComponent<Camera>(); } }

        [Obsolete("Property renderer has been deprecated. Use GetComponent<Renderer>() instead.")]
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            // A placeholder game object makes the missing component on request, where Unity's
            // GetComponent gives null.
            if (placeholder && !destroyed && Engine.CanCreate(type)) return AddComponent(type);
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T GetComponentInChildren<T>()
        {
            List<Component> found = Engine.Collect(this, typeof(T), false, true);
            return found.Count > 0 ? (T)(object)found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<Component> found = Engine.Collect(this, typeof(T), false, false);
            T[] a = new T[found.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)found[i];
            return a;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components) if (c is T) return (T)(object)c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            if (!Engine.SendTo(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null); }

        public void SendMessageUpwards(string methodName, object value)
        {
            bool received = false;
            for (Transform t = tr; t != null; t = t.parent) received |= Engine.SendTo(t.gameObject, methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            bool received = false;
            foreach (GameObject go in Engine.Subtree(this, false)) received |= Engine.SendTo(go, methodName, parameter);
            if (!received) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) { return Engine.FindInScene(name); }

        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.sceneObjects)
                if (!go.destroyed && go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go.transform; } }

        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

        public void SendMessageUpwards(string methodName) { go.SendMessageUpwards(methodName); }

        public void SendMessageUpwards(string methodName, object value) { go.SendMessageUpwards(methodName, value); }

        public void BroadcastMessage(string methodName, object parameter) { go.BroadcastMessage(methodName, parameter); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        public Transform parent { get { return parentTr; } set { SetParent(value); } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentTr) return;
            Vector3 world = position;
            bool was = go.activeInHierarchy;
            if (parentTr != null) parentTr.children.Remove(this);
            parentTr = parent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays) position = world;
            Engine.ActiveChanged(go, was);
        }

        public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public Transform Find(string name) { return Engine.FindChild(this, name, go.placeholder); }

        [Obsolete("FindChild has been deprecated. Use Find instead (UnityUpgradable) -> Find([mscorlib] System.String)", false)]
        public Transform FindChild(string name) { return Find(name); }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        internal Vector3 lossyScale
        {
            get { return parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl); }
        }

        // world values ignore rotation: the scripts only move and scale flat UI
        public Vector3 position
        {
            get { return parentTr == null ? localPos : parentTr.position + Vector3.Scale(parentTr.lossyScale, localPos); }
            set
            {
                if (parentTr == null) { localPos = value; return; }
                Vector3 s = parentTr.lossyScale, d = value - parentTr.position;
                localPos = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        internal virtual void CopyFrom(Transform source)
        {
            localPos = source.localPos; localRot = source.localRot; localScl = source.localScl;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 size = new Vector2(100, 100);
        /// <summary>
        /// The pivot is fixed at the centre with no property to change it, unlike Unity's settable
        /// pivot; offsetMin, offsetMax and rect all rest on this centre.
        /// </summary>
        static readonly Vector2 pivotV = new Vector2(0.5f, 0.5f);

        // the anchored position is kept in localPosition
        Vector2 anchoredPosition
        {
            get { return new Vector2(localPos.x, localPos.y); }
            set { localPos = new Vector3(value.x, value.y, localPos.z); }
        }

        public Vector2 sizeDelta { get { return size; } set { size = value; } }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(size, pivotV); }
            set { Vector2 max = offsetMax; SetOffsets(value, max); }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(size, Vector2.one - pivotV); }
            set { Vector2 min = offsetMin; SetOffsets(min, value); }
        }

        void SetOffsets(Vector2 min, Vector2 max)
        {
            size = max - min;
            anchoredPosition = min + Vector2.Scale(size, pivotV);
        }

        /// <summary>
        /// Derived from sizeDelta alone: a 200 by 100 size gives x -100, y -50, width 200, height
        /// 100; Unity adds the anchors' span, so there sizeDelta and rect agree only when the
        /// anchors meet at one point.
        /// </summary>
        public Rect rect { get { return new Rect(-pivotV.x * size.x, -pivotV.y * size.y, size.x, size.y); } }

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            RectTransform r = source as RectTransform;
            if (r != null) size = r.size;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set { if (enabledFlag == value) return; enabledFlag = value; Engine.EnabledChanged(this); }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;   // live: OnEnable delivered and not yet OnDisable

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = Engine.CallMethod(this, methodName, null, false) as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.root == routine); }

        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }

        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

        public bool IsInvoking() { return Engine.invokes.Exists(i => i.owner == this); }

        public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => i.owner == this && i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int yieldFrame;
        internal double resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
