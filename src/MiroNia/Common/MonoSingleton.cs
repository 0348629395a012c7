using UnityEngine;

namespace MiroNia.Common
{
	/// <summary>
	/// One component of T, found in the scene or created on a GameObject of its own on first use,
	/// kept across scene loads.
	/// </summary>
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					T found = FindObjectOfType(typeof(T)) as T;
					if (found == null)
					{
						found = new GameObject(typeof(T).Name).AddComponent<T>();
					}
					instance = found;
					found.Setup();
				}
				return instance;
			}
		}

		protected virtual void Awake()
		{
			if (instance == null || instance == this)
			{
				instance = (T)this;
				Setup();
			}
			else
			{
				// A second copy (a scene reload) gives way to the one already running.
				Destroy(gameObject);
			}
		}

		protected virtual void OnDestroy()
		{
			if (instance == this) { instance = null; }
		}

		bool initialized;

		private void Setup()
		{
			if (initialized) { return; }
			initialized = true;
			DontDestroyOnLoad(gameObject);
			if (!OnInitialize())
			{
				Debug.LogError(typeof(T).Name + " failed to initialize");
			}
		}

		/// <summary>
		/// Runs once when the instance is made; false reports a failed start.
		/// </summary>
		protected virtual bool OnInitialize()
		{
			return true;
		}
	}
}
