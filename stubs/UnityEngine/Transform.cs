// Stand-in for the Unity engine API (UnityEngine): Transform, the position, rotation, scale and parent of a GameObject.
// Plain version for running the game's scripts outside the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 lp = Vector3.zero, ls = Vector3.one;
        private Quaternion lr = Quaternion.identity;

        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        internal Vector3 lossyScale => parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        // World pose = parent's world pose applied to the local position, rotation and scale.
        public Vector3 position
        {
            get => parentT is null ? lp : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, lp);
            set => lp = parentT is null ? value : Vector3.Divide(Quaternion.Inverse(parentT.rotation) * (value - parentT.position), parentT.lossyScale);
        }

        public Quaternion rotation
        {
            get => parentT is null ? lr : parentT.rotation * lr;
            set => lr = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        // Setting keeps the world pose; a new parent takes the child into its scene (or prefab).
        public Transform parent
        {
            get => parentT;
            set
            {
                if (ReferenceEquals(value, parentT)) return;
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                parentT?.children.Remove(this);
                parentT = value;
                if (value is not null)
                {
                    value.children.Add(this);
                    Engine.SetMembership(go, value.go.membership);
                }
                position = p;
                rotation = r;
                ls = value is null ? s : Vector3.Divide(s, value.lossyScale);
                Engine.Sync(go);
            }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentT is not null) t = t.parentT;
                return t;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // A direct child by name (inactive ones too); "a/b" walks a path.
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
    }
}
