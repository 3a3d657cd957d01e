// Stand-in for the Unity engine: Transform. World position = parent's world position + parent's world
// scale x local position. Rotation is kept but not applied to children.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform mParent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        internal Vector3 lossyScale
        {
            get { return mParent is null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return mParent is null ? localPosition : mParent.position + Vector3.Scale(mParent.lossyScale, localPosition); }
            set { localPosition = mParent is null ? value : divide(value - mParent.position, mParent.lossyScale); }
        }

        public Vector3 eulerAngles
        {
            // Angles are added per axis with no wrapping, so a z of -16 stays -16; Unity composes
            // rotations as quaternions and reports eulerAngles from 0 to 360.
            get { return mParent is null ? localEulerAngles : mParent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = mParent is null ? value : value - mParent.eulerAngles; }
        }

        /// <summary>Setting the parent keeps the world position, as Unity does.</summary>
        public Transform parent
        {
            get { return mParent; }
            set
            {
                var world = position;
                detach();
                if (!(value is null)) attachTo(value);
                position = world;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Vector3 InverseTransformPoint(Vector3 point) { return divide(point - position, lossyScale); }

        internal void attachTo(Transform parent)
        {
            mParent = parent;
            parent.children.Add(this);
        }

        internal void detach()
        {
            if (mParent is null) return;
            mParent.children.Remove(this);
            mParent = null;
        }

        private static Vector3 divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}
