// Stand-in for Unity's UnityEngine.Object: identity, fake-null after Destroy, Instantiate (a copy of the
// object, its children and its components' serialized fields) and the scene lookup.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        private string _name;

        public virtual string name { get => _name; set => _name = value; }

        public override string ToString() => $"{name} ({GetType().Name})";

        public static bool operator ==(Object a, Object b)
        {
            bool a_null = a is null || a._destroyed;
            bool b_null = b is null || b._destroyed;
            if (a_null || b_null) return a_null == b_null;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => other is Object o ? this == o : (other == null && _destroyed);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Destroyed at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            // The delay t is ignored in this stub, whereas Unity waits t seconds before destroying
            // the object.
            if (obj is null) return;
            EngineLoop.ScheduleDestroy(obj);
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            if (source == null) throw new ArgumentException("Instantiate: original is null or not a scene object");
            GameObject copy = PrefabCopier.Copy(source, parent);
            if (original is GameObject) return copy as T;
            int index = Array.IndexOf(source.GetComponents<Component>(), original as Component);
            return copy.GetComponents<Component>()[index] as T;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return EngineLoop.SceneObjects()
                .Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<Component>())
                .OfType<T>()
                .FirstOrDefault();
        }
    }
}
