// Stand-in for the Unity engine (not rebuilt here): Transform hierarchy and RectTransform (no rotation or scale maths).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion rotation { get; set; } = Quaternion.identity;

        // The parent's position plus the local position.
        public Vector3 position
        {
            // The world position is the parent's world position plus localPosition, so the
            // parent's rotation and scale are ignored, unlike Unity, which applies both.
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        // A direct child by name, or a descendant by an a/b path; inactive children included.
        public Transform Find(string path) => Find(path.Split('/'), 0);

        private Transform Find(string[] parts, int i)
        {
            if (i == parts.Length)
            {
                return this;
            }
            foreach (Transform child in children)
            {
                if (child.name == parts[i] && child.Find(parts, i + 1) is Transform hit)
                {
                    return hit;
                }
            }
            return null;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentTransform))
            {
                return;
            }
            for (Transform p = parent; !(p is null); p = p.parentTransform)
            {
                if (ReferenceEquals(p, this))
                {
                    throw new InvalidOperationException("A transform cannot become a child of itself.");
                }
            }
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            // Only the world position is kept here; Unity also keeps the world rotation and scale
            // when worldPositionStays is true.
            if (worldPositionStays)
            {
                position = world;
            }
            Life.Activated(owner);
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        // The local x/y.
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get; set; }
    }
}
