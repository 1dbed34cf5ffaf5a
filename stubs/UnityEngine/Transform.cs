// Stand-in for UnityEngine's Transform and RectTransform: parent, ordered children, local values.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Mimics Unity's Transform hierarchy with local values only, and no world position.
    /// </summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent => _parent;

        /// <summary>
        /// worldPositionStays is ignored: local values never change, while Unity adjusts them to
        /// keep the world pose when it is true.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var go = gameObject;
            bool was = go.activeInHierarchy;
            Detach();
            Attach(parent);
            if (!was && go.activeInHierarchy)
            {
                go.Activate();
            }
            else if (was && !go.activeInHierarchy)
            {
                go.Deactivate();
            }
        }

        internal void Detach()
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            else
            {
                Engine.Roots.Remove(this);
            }
            _parent = null;
        }

        internal void Attach(Transform parent)
        {
            _parent = parent;
            if (parent != null)
            {
                parent._children.Add(this);
            }
            else if (!gameObject._asset)
            {
                Engine.Roots.Add(this);
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
    }
}
