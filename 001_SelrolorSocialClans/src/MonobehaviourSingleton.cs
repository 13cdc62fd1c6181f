/*
 * Base class giving a MonoBehaviour type one shared instance. Instance is lazy: it finds an
 * existing T in the scene or creates a GameObject named after the type to hold a new one.
 */
using UnityEngine;

namespace Selrolor.Social.Clans
{
    public class MonobehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType(typeof(T)) as T;

                    if (!_instance)
                    {
                        GameObject container = new GameObject(typeof(T).ToString());
                        _instance = container.AddComponent(typeof(T)) as T;
                    }
                }

                return _instance;
            }
        }

        private void Awake()
        {
            // If more than one T exists when this Awake runs, the whole GameObject is destroyed
            // immediately, not just the component; otherwise it is kept across scene loads.
            if (FindObjectsOfType<T>().Length > 1)
            {
                DestroyImmediate(transform.gameObject);
            }
            else
            {
                DontDestroyOnLoad(transform.gameObject);
            }
        }
    }
}
