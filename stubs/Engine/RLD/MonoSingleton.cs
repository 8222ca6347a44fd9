// Stand-in for RLD's MonoSingleton<T> (package not available here): Get is the live instance in the scene, or a new one.
using UnityEngine;

namespace RLD
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        protected MonoSingleton() => NewObjectTracker.Touch();

        public static T Get
        {
            get
            {
                NewObjectTracker.Touch();
                if (instance == null)
                {
                    instance = Object.FindObjectOfType<T>();
                    if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
