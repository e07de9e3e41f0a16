using UnityEngine;

/// <summary>
/// Lazy MonoBehaviour singleton: the first Instance call finds a live T or creates a GameObject
/// named after T, kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;
	private static object _lock = new object();

	public static T Instance
	{
		get
		{
			lock (_lock)
			{
				// A destroyed instance compares equal to null, so a new one is found or made.
				if (_instance == null)
				{
					_instance = (T)FindObjectOfType(typeof(T));

					if (_instance == null)
					{
						GameObject singleton = new GameObject(typeof(T).ToString());
						_instance = singleton.AddComponent<T>();
						DontDestroyOnLoad(singleton);
					}
				}

				return _instance;
			}
		}
	}
}
