// Stand-in for the Unity engine (written for this project, not Unity's code): the object model.
// Object, GameObject, Component, Behaviour, MonoBehaviour, Transform and RectTransform, with the
// members that the game's scripts, the example host and the other stand-ins call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model: each GameObject builds its own Transform in its constructor
    /// and keeps a list of components, and transforms form a parent and child tree whose world
    /// values are computed recursively from local ones. Null checks treat a destroyed object as
    /// null. Destruction, activation callbacks, method calls, coroutine steps and copying are all
    /// handed to Host.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is thrown away here, while Unity's HeaderAttribute keeps it in its
        /// header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute()
        {
        }

        public SpaceAttribute(float height)
        {
        }
    }

    public class Object
    {
        string _name = string.Empty;
        internal bool _destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        internal Object CloneShallow()
        {
            return (Object)MemberwiseClone();
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj))
            {
                return;
            }
            Host.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                // This marks the root of any object's hierarchy, while Unity applies
                // DontDestroyOnLoad only to root GameObjects or to components on them, and warns
                // otherwise.
                go.transform.root.gameObject._dontDestroy = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Host.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Host.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Host.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Host.LiveComponents())
            {
                if (c is T t && c.gameObject.activeInHierarchy)
                {
                    return t;
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component c in Host.LiveComponents())
            {
                if (c is T t && c.gameObject.activeInHierarchy)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _dontDestroy;
        Transform _transform;

        /// <summary>
        /// Any string can be assigned here, while Unity's tag setter throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            _transform = rect ? new RectTransform() : new Transform();
            _transform.gameObject = this;
            _components.Add(_transform);
            Host.Register(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf)
                {
                    return false;
                }
                Transform parent = _transform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            List<GameObject> hierarchy = new List<GameObject>();
            _transform.CollectHierarchy(hierarchy);
            List<bool> before = hierarchy.ConvertAll(g => g.activeInHierarchy);
            _activeSelf = value;
            for (int i = 0; i < hierarchy.Count; i++)
            {
                if (before[i] != hierarchy[i].activeInHierarchy)
                {
                    Host.ActiveChanged(hierarchy[i], !before[i]);
                }
            }
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// This only creates the instance and registers it with Host, while Unity also adds any
        /// components that the type names through RequireComponent.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            _components.Add(c);
            Host.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            List<GameObject> hierarchy = new List<GameObject>();
            _transform.CollectHierarchy(hierarchy);
            foreach (GameObject g in hierarchy)
            {
                if (includeInactive || g.activeInHierarchy)
                {
                    found.AddRange(g.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// This walks every ancestor whether it is active or not, while Unity's
        /// GetComponentInParent without arguments skips inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; !ReferenceEquals(t, null); t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour mb && !c._destroyed)
                {
                    Host.CallMethod(mb, methodName, value);
                }
            }
        }

        /// <summary>
        /// Only the exact name is compared, so a path such as "A/B" finds nothing here, while
        /// Unity's GameObject.Find resolves slash-separated paths.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Host.LiveObjects())
            {
                if (g.name == name && g.activeInHierarchy)
                {
                    return g;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, while Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject g in Host.LiveObjects())
            {
                if (g.tag == tag && g.activeInHierarchy)
                {
                    found.Add(g);
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string value)
        {
            return gameObject.CompareTag(value);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }

        /// <summary>Called by the host once a frame for engine components (animator, tweens).</summary>
        internal virtual void EngineTick(float deltaTime)
        {
        }

        /// <summary>Called on a fresh copy made by Instantiate, to give it its own inner state.</summary>
        internal virtual void OnCloned()
        {
        }

        internal virtual void OnEnabledChanged()
        {
        }

        /// <summary>Called when the component's GameObject becomes active or inactive in the scene.</summary>
        internal virtual void OnActivation(bool active)
        {
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                OnEnabledChanged();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal List<Coroutine> _coroutines = new List<Coroutine>();
        internal List<Host.PendingInvoke> _invokes = new List<Host.PendingInvoke>();

        internal override void OnCloned()
        {
            _awoken = false;
            _started = false;
            _coroutines = new List<Coroutine>();
            _invokes = new List<Host.PendingInvoke>();
        }

        internal override void OnEnabledChanged()
        {
            if (_awoken && gameObject.activeInHierarchy && !gameObject._isAsset)
            {
                Host.CallMethod(this, enabled ? "OnEnable" : "OnDisable", null);
            }
        }

        /// <summary>
        /// There is no activity check here, while Unity will not start a coroutine on an inactive
        /// GameObject and logs an error instead.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(routine);
            _coroutines.Add(c);
            Host.StepCoroutine(this, c);
            return c;
        }

        public void Invoke(string methodName, float time)
        {
            _invokes.Add(new Host.PendingInvoke(methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            _invokes.Add(new Host.PendingInvoke(methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke()
        {
            _invokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            _invokes.RemoveAll(i => i.method == methodName);
        }
    }

    public class Transform : Component
    {
        Vector3 _localPosition = Vector3.zero;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;
        Transform _parent;
        internal List<Transform> _children = new List<Transform>();

        internal override void OnCloned()
        {
            _parent = null;
            _children = new List<Transform>();
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return ReferenceEquals(_parent, null) ? this : _parent.root; }
        }

        public int GetSiblingIndex()
        {
            return ReferenceEquals(_parent, null) ? 0 : _parent._children.IndexOf(this);
        }

        /// <summary>
        /// Only direct children with exactly this name are found here, while Unity's Transform.Find
        /// also accepts slash-separated paths.
        /// </summary>
        public Transform Find(string childName)
        {
            foreach (Transform child in _children)
            {
                if (child.name == childName)
                {
                    return child;
                }
            }
            return null;
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (!ReferenceEquals(_parent, null))
            {
                _parent._children.Remove(this);
            }
            _parent = newParent;
            if (!ReferenceEquals(newParent, null))
            {
                newParent._children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = ReferenceEquals(_parent, null) ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                List<GameObject> hierarchy = new List<GameObject>();
                CollectHierarchy(hierarchy);
                foreach (GameObject g in hierarchy)
                {
                    Host.ActiveChanged(g, !wasActive);
                }
            }
        }

        static float Divide(float a, float b)
        {
            return b == 0 ? a : a / b;
        }

        internal void CollectHierarchy(List<GameObject> into)
        {
            into.Add(gameObject);
            foreach (Transform child in _children)
            {
                child.CollectHierarchy(into);
            }
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return ReferenceEquals(_parent, null) ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(_parent, null) ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = ReferenceEquals(_parent, null) ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(_parent, null) ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return ReferenceEquals(_parent, null) ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = ReferenceEquals(_parent, null) ? point : _parent.InverseTransformPoint(point);
            Vector3 unrotated = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
            return new Vector3(Divide(unrotated.x, _localScale.x), Divide(unrotated.y, _localScale.y), Divide(unrotated.z, _localScale.z));
        }

        public void Rotate(Vector3 eulers)
        {
            _localRotation = _localRotation * Quaternion.Euler(eulers);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// This maps straight onto the x and y of localPosition, while Unity measures
        /// anchoredPosition from the anchor reference point, so the two can differ once anchors are
        /// set.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
