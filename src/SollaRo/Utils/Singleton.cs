/*
 * Lazily creates one shared instance per T on the first Instance read, taking a lock on every read
 * so only one instance is created.
 */
namespace SollaRo.Utils
{
	public class Singleton<T> where T : new()
	{
		public virtual void OnStart()
		{
		}

		private static readonly object _lock = new object();
		private static T _instance = default(T);

		public static T Instance
		{
			get
			{
				lock (_lock)
				{
					if (_instance != null)
					{
						return _instance;
					}
					_instance = new T();
					return _instance;
				}
			}
		}
	}
}
