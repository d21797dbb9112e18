// Stand-in for Unity's Component and Behaviour: the link to the GameObject, the component queries and shortcuts, and enabled.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;

        internal virtual void Attach(GameObject go) { owner = go; }

        internal override string GetObjectName() { return owner != null ? owner.name : base.GetObjectName(); }
        internal override void SetObjectName(string value) { if (owner != null) owner.name = value; else base.SetObjectName(value); }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string tag) { return owner.CompareTag(tag); }

        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Component { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return owner.GetComponentsInChildren<T>(includeInactive); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.BroadcastMessage(methodName, parameter, options); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { owner.BroadcastMessage(methodName, null, options); }

        public Renderer renderer { get { return owner.renderer; } }
        public Collider collider { get { return owner.collider; } }
        public Rigidbody rigidbody { get { return owner.rigidbody; } }
        public AudioSource audio { get { return owner.audio; } }
        public Camera camera { get { return owner.camera; } }
        public ParticleSystem particleSystem { get { return owner.particleSystem; } }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        internal bool awoken, enableState, started;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (gameObject != null) Engine.RefreshComponent(this);
            }
        }
    }
}
