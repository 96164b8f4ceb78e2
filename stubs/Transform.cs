// Stand-in for the Unity engine: the transform hierarchy. No engine code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentField;

        Vector3 localPositionField;
        Quaternion localRotationField = Quaternion.identity;
        Vector3 localScaleField = Vector3.one;

        public Vector3 localPosition { get => localPositionField; set => localPositionField = value; }

        public Quaternion localRotation { get => localRotationField; set => localRotationField = value.normalized; }

        public Vector3 localScale { get => localScaleField; set => localScaleField = value; }

        public Transform parent { get => parentField; set => SetParent(value); }

        public Transform root => parentField == null ? this : parentField.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// This stub only searches direct children for an exact name match, whereas Unity's Find
        /// also accepts slash-separated paths through descendants.
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.name == name);

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        /// <summary>
        /// With worldPositionStays the stub restores only world position and rotation and leaves
        /// localScale unchanged, whereas Unity also adjusts scale to keep the world scale.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parentField?.children.Remove(this);
            parentField = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
            }
        }

        internal Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);

        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.position + parentField.rotation * Vector3.Scale(parentField.lossyScale, localPosition);
            set => localPosition = parentField == null ? value : Vector3.InverseScale(parentField.lossyScale, Quaternion.Inverse(parentField.rotation) * (value - parentField.position));
        }

        public Quaternion rotation
        {
            get => parentField == null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.magnitude > 1e-6f)
                rotation = Quaternion.LookRotation(direction);
        }
    }
}
