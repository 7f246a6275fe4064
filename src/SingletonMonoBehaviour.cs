using UnityEngine;

/// <summary>
/// Singleton base of the game's services: Instance is the one in the scene, or a new one on its own
/// GameObject. Subclasses put their start-up code in OnAwake.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(T)) as T;
				if (_instance == null)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	private void Awake()
	{
		// Like Singleton<T>: a later instance takes over without destroying the earlier one.
		_instance = this as T;
		OnAwake();
	}

	protected virtual void OnAwake() { }
}
