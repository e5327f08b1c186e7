// Stand-in for Unity's engine (not Unity's code): the Transform of a 2D game, which turns only about z.
// World values compose through the parents: scale, z rotation, position.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 euler;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 localEulerAngles
        {
            get { return euler; }
            set { euler = new Vector3(Normalize(value.x), Normalize(value.y), Normalize(value.z)); }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(euler.x, euler.y, Normalize(WorldAngle())); }
            set { localEulerAngles = new Vector3(value.x, value.y, value.z - ParentAngle()); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, WorldAngle()); }
            set { eulerAngles = new Vector3(euler.x, euler.y, value.eulerAngles.z); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list, not Unity's
        /// UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            float worldAngle = WorldAngle();
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                eulerAngles = new Vector3(euler.x, euler.y, worldAngle);
                Vector3 s = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, s.x), Divide(worldScale.y, s.y), Divide(worldScale.z, s.z));
            }
            Host.Refresh(gameObject);
        }

        internal void Attach(Transform newParent)
        {
            parentTransform = newParent;
            newParent.children.Add(this);
        }

        public void Translate(Vector3 translation)
        {
            position += Quaternion.Euler(0, 0, WorldAngle()) * translation;
        }

        /// <summary>
        /// This and InverseTransformPoint are internal here, whereas Unity's are public.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 local)
        {
            return position + Quaternion.Euler(0, 0, WorldAngle()) * Vector3.Scale(lossyScale, local);
        }

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 p = Quaternion.Euler(0, 0, -WorldAngle()) * (world - position);
            Vector3 s = lossyScale;
            return new Vector3(Divide(p.x, s.x), Divide(p.y, s.y), Divide(p.z, s.z));
        }

        float ParentAngle() { return parentTransform == null ? 0f : parentTransform.WorldAngle(); }

        float WorldAngle() { return ParentAngle() + euler.z; }

        static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

        static float Normalize(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }
    }
}
