/*
 * Base for component singletons: Instance returns the existing T in the scene, or creates a
 * GameObject carrying T, and SetRoot re-parents it.
 */
using UnityEngine;

namespace MMO.Framework {
    public abstract class GTMonoSingleton<T> : MonoBehaviour where T : GTMonoSingleton<T> {
        private static T instance = null;

        private static object lockObject = new object();

        /// <summary>
        /// 静态成员访问该成员，大写Instance
        /// </summary>
        public static T Instance {
            get {
                // Unity's null check also holds for a destroyed component, so after destruction
                // the next access finds or creates a new one.
                if (instance == null) {
                    lock (lockObject) {
                        instance = FindObjectOfType(typeof(T)) as T;
                        if (instance == null) {
                            instance = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
                        }
                    }
                }
                return instance;
            }
        }


        /// <summary>
        /// 挂接到root
        /// </summary>
        /// <param name="parent"></param>
        public virtual void SetRoot(Transform parent) {
            transform.parent = parent;
        }
    }
}
