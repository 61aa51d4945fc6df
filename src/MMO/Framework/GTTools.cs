using UnityEngine;

namespace MMO.Framework
{
    public static class GTTools
    {
        /// <summary>
        /// Returns the component of type T on the object, adding one when it has none.
        /// </summary>
        public static T GET<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            if (component == null)
            {
                component = go.AddComponent<T>();
            }
            return component;
        }

        public static void DestroyChildren(Transform parent)
        {
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(parent.GetChild(i).gameObject);
            }
        }
    }
}
