// Stand-in for Unity's UnityEngine.GameObject: components, active state and the hierarchy through its
// Transform (always a RectTransform here). A blank prefab (an Addressables menu or effect key with no
// prefab file) hands out on first request any concrete component a script asks it for, with its
// serialized fields left as an unwired prefab leaves them (see BlankPrefab).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _blank;
        private Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool is_asset)
        {
            this.name = name;
            _isAsset = is_asset;
            _transform = new RectTransform();
            Attach(_transform);
            if (!_isAsset) EngineLoop.Register(this);
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was_active = activeInHierarchy;
            _activeSelf = value;
            if (!was_active && activeInHierarchy) EngineLoop.Activated(this);
            else if (was_active && !activeInHierarchy) EngineLoop.Deactivated(this);
        }

        internal void Attach(Component component)
        {
            component._gameObject = this;
            component.name = name;
            _components.Add(component);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = AddComponentUnfilled(type);
            if (_blank) BlankPrefab.Fill(component, 0);
            EngineLoop.Added(component);
            return component;
        }

        internal Component AddComponentUnfilled(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components)
            {
                if (c is T t && !c._destroyed) return t;
            }
            if (_blank && BlankPrefab.CanAdd(typeof(T))) return (T)(object)AddComponent(typeof(T));
            return default;
        }

        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject gameObject, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return;
            found.AddRange(gameObject.GetComponents<T>());
            foreach (var child in gameObject.transform.Children()) Collect(child.gameObject, includeInactive, found);
        }
    }
}
