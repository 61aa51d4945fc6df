/*
 * Lazily creates one T per closed type through its parameterless constructor, using double-checked
 * locking so concurrent first calls make only one instance.
 */
using System;

namespace MMO.Framework
{
    /// <summary>
    /// 使用了泛型和反射机制比用Mono继承快
    /// </summary>
    public abstract class GTSingleton<T> where T : new ()
    {
        private static T _instance;

        private static object _lock = new object();

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            // Creation only constructs T; nothing here calls Init, so setup there
                            // must be triggered separately.
                            _instance = Activator.CreateInstance<T>();
                        }
                    }
                }
                return _instance;
            }
        }
        
        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void Init()
        {
        }
    }
}
