/*
 * Static constructor creates the single T before Instance is first read.
 */
using UnityEngine;


namespace MMO.Framework {
    public class GTSingletonObj<T> where T : GTSingletonObj<T>, new() {
        public static T Instance;


        static GTSingletonObj() {
            Instance = new T();
        }






    }
}
