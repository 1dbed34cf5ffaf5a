// Stand-in for UnityEngine's object model: Object (with Unity's fake null), GameObject, Component,
// Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Mimics Unity's object model, fake null included, but runs everything at once and in the same
    /// call: Destroy, SetActive, SetParent and Instantiate send Awake, OnEnable, OnDisable and
    /// OnDestroy through Engine.Send, with no frame schedule.
    /// </summary>
    public class Object
    {
        internal bool _destroyed;
        private string _name;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives only the name, while Unity adds the type in parentheses after it.
        /// </summary>
        public override string ToString() => name;

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        /// <summary>
        /// Acts at once: the object tests as null and has had OnDisable and OnDestroy when this
        /// returns, while Unity defers Destroy to the end of the frame. Destroying a Transform does
        /// nothing here, while Unity logs an error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.gameObject.RemoveComponent(c);
            }
            else if (!(obj is Component))
            {
                obj._destroyed = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// An original that is neither a GameObject nor a Component, such as a ScriptableObject,
        /// fails the cast below with InvalidCastException, while Unity clones any Object.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Cloner.Clone(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.Attach(parent);
            if (copy.activeInHierarchy)
            {
                copy.Activate();
            }
            return (T)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _active = true;
        internal bool _asset;

        public GameObject(string name) : this(name, false)
        {
            Engine.Roots.Add(transform);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            _asset = asset;
            transform = new RectTransform();
            transform._gameObject = this;
            _components.Add(transform);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && !_destroyed && (transform.parent == null ? !_asset : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_active == value || _destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            _active = value;
            if (!was && activeInHierarchy)
            {
                Activate();
            }
            else if (was && !activeInHierarchy)
            {
                Deactivate();
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => AddComponent(type, true);

        internal Component AddComponent(Type type, bool wake)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null)
                    {
                        AddComponent(t, wake);
                    }
                }
            }
            var c = AddRaw(type);
            if (wake && c is MonoBehaviour mb && activeInHierarchy)
            {
                mb.Wake();
            }
            return c;
        }

        internal Component AddRaw(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot add component of type " + type.FullName);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            return c;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g._components.OfType<T>()).FirstOrDefault();
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in transform._children.ToArray())
            {
                foreach (var g in child.gameObject.Tree())
                {
                    yield return g;
                }
            }
        }

        internal IEnumerable<MonoBehaviour> Behaviours() => _components.OfType<MonoBehaviour>().ToArray();

        internal void Activate()
        {
            foreach (var mb in Behaviours())
            {
                if (!mb._destroyed && activeInHierarchy)
                {
                    mb.Wake();
                }
            }
            foreach (var child in transform._children.ToArray())
            {
                if (child.gameObject._active && activeInHierarchy)
                {
                    child.gameObject.Activate();
                }
            }
        }

        internal void Deactivate()
        {
            foreach (var mb in Behaviours())
            {
                mb.Sleep();
            }
            foreach (var child in transform._children.ToArray())
            {
                if (child.gameObject._active)
                {
                    child.gameObject.Deactivate();
                }
            }
        }

        internal void DestroyTree()
        {
            if (activeInHierarchy)
            {
                Deactivate();
            }
            transform.Detach();
            Kill();
        }

        private void Kill()
        {
            foreach (var child in transform._children.ToArray())
            {
                child.gameObject.Kill();
            }
            foreach (var mb in Behaviours())
            {
                mb.Finish();
            }
            foreach (var c in _components)
            {
                c._destroyed = true;
            }
            _destroyed = true;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.Sleep();
                mb.Finish();
            }
            _components.Remove(c);
            c._destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        /// <summary>
        /// Only the getter is overridden, so assigning a component's name stores it through the
        /// base setter in a field this getter never reads, and the GameObject keeps its name; in
        /// Unity it is renamed.
        /// </summary>
        public override string name
        {
            get => _gameObject?.name;
        }
        public Transform transform => _gameObject?.transform;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it sends no OnEnable or OnDisable, unlike Unity's enabled
        /// property; only later calls to Wake check it.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal bool _onEnabled;

        internal void Wake()
        {
            if (!_awoken)
            {
                _awoken = true;
                Engine.Send(this, "Awake");
            }
            if (!_destroyed && enabled && !_onEnabled && gameObject.activeInHierarchy)
            {
                _onEnabled = true;
                Engine.Send(this, "OnEnable");
            }
        }

        internal void Sleep()
        {
            if (_onEnabled)
            {
                _onEnabled = false;
                Engine.Send(this, "OnDisable");
            }
            StopAllCoroutines();
        }

        internal void Finish()
        {
            StopAllCoroutines();
            if (_awoken && !_destroyed)
            {
                Engine.Send(this, "OnDestroy");
            }
            _destroyed = true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.Owner == this);
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }
}
