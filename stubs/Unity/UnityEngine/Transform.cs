// Stand-in for Unity's UnityEngine.Transform and RectTransform: parent, ordered children, local and world
// position (world = parent's world + local; rotation and scale don't move children), scale and rotation.
// anchoredPosition shares the local position, as it does for centre anchors.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent { get => _parent; set => SetParent(value); }

        internal IEnumerable<Transform> Children() => _children.ToArray();

        /// <summary>A blank object (see BlankPrefab) has as many blank children as its scripts ask for.</summary>
        public Transform GetChild(int index)
        {
            while (gameObject._blank && index >= _children.Count)
            {
                var child = new GameObject("Child" + _children.Count, gameObject._isAsset) { _blank = true };
                child.transform.SetParent(this, false);
            }
            // On an object that is not blank, an index past the last child throws the list's
            // ArgumentOutOfRangeException here, where Unity throws its own "Transform child out of
            // bounds" exception.
            return _children[index];
        }

        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (parent == _parent) return;
            Vector3 world = position;
            bool was_active = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = parent;
            _parent?._children.Add(this);
            if (worldPositionStays) position = world;
            bool now_active = gameObject.activeInHierarchy;
            if (!was_active && now_active) EngineLoop.Activated(gameObject);
            else if (was_active && !now_active) EngineLoop.Deactivated(gameObject);
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : Quaternion.Euler(_parent.rotation.eulerAngles + localRotation.eulerAngles);
            set => localRotation = _parent == null ? value : Quaternion.Euler(value.eulerAngles - _parent.rotation.eulerAngles);
        }

        /// <summary>
        /// A root object always reports index 0, and SetSiblingIndex does nothing on it in this
        /// stub; Unity orders root objects among the scene's other roots.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(System.Math.Clamp(index, 0, _parent._children.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
