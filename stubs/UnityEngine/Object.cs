// Stand-in for the Unity engine: scene objects, components and behaviours, as far as the game's
// scripts call them. The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static Object Instantiate(Object original)
        {
            return original.CloneObject();
        }

        /// <summary>
        /// A GameObject passed here fails the cast to Component and throws in this stub, unlike
        /// Unity, which clones it and places the clone.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var clone = (Component)original.CloneObject();
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        /// <summary>
        /// Only a GameObject is removed in this stub. A component is ignored, unlike in Unity,
        /// which removes it from its object.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var gameObject = obj as GameObject;
            if (gameObject != null)
            {
                Engine.Destroy(gameObject);
            }
        }

        // A component is cloned with its whole object, and the clone of the same component is returned.
        Object CloneObject()
        {
            var component = this as Component;
            if (component != null)
            {
                var cloneObject = component.gameObject.CloneGameObject();
                return cloneObject.components[component.gameObject.components.IndexOf(component)];
            }
            // A GameObject reaches this shallow copy, which shares the original's component list
            // and is not added to the scene, unlike Unity's full copy.
            var clone = (Object)MemberwiseClone();
            clone.name = name + "(Clone)";
            return clone;
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            AddComponent<Transform>();
            if (inScene)
            {
                Engine.Add(this);
            }
        }

        public Transform transform { get { return GetComponent<Transform>(); } }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var component in components)
            {
                if (component is T)
                {
                    return (T)component;
                }
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            return Engine.Find(name);
        }

        internal GameObject CloneGameObject()
        {
            var clone = new GameObject(name + "(Clone)", true);
            clone.components.Clear();
            foreach (var component in components)
            {
                var copy = (Component)component.ShallowCopy();
                copy.gameObject = clone;
                copy.name = clone.name;
                clone.components.Add(copy);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public AudioSource audio { get { return gameObject.audio; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }
    }

    public class Behaviour : Component { }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal float resumeTime;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Runs the routine up to its first yield now, and on from the frame loop after that.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            if (Engine.Step(coroutine))
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }
}
