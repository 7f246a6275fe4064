using UnityEngine;

namespace GALMEZA.Patterns
{
	/// <summary>
	/// Portable.
	/// </summary>
	/// <typeparam name="T">Any MonoBehaviour.</typeparam>
	public abstract class Portable<T> : MonoBehaviour where T : MonoBehaviour
	{

		#region Fields

		protected Portable() { }
		private static T _instance;
		private static bool applicationIsQuitting = false;

		#endregion

		#region Properties

		[System.Obsolete("instance is deprectaed, plase use Instance instaed")]
		public static T instance
		{
			get
			{
				return Instance;
			}
		}

		public static T Instance
		{
			get
			{
				// After the app quits, this returns null for good, so nothing is recreated during
				// teardown.
				if (applicationIsQuitting)
					return null;

				if (_instance == null)
				{
					_instance = FindObjectOfType(typeof(T)) as T;
					if (_instance == null)
					{
						_instance = new GameObject().AddComponent<T>();
						_instance.gameObject.name = _instance.GetType().Name;
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Returns true if you can access Instance.
		/// </summary>
		/// <value><c>true</c> if this instance has instance; otherwise, <c>false</c>.</value>
		public static bool HasInstance
		{
			get
			{
				return !IsDestroyed;
			}
		}

		/// <summary>
		/// Determines wether the current Instance has been destroyed.
		/// </summary>
		/// <value><c>true</c> if this instance is destroyed; otherwise, <c>false</c>.</value>
		public static bool IsDestroyed
		{
			get
			{
				if (_instance == null)
					return true;
				return false;
			}
		}

		#endregion

		#region MonoBehaviours

		protected virtual void OnDestroy()
		{
			_instance = null;
		}

		protected virtual void OnApplicationQuit()
		{
			_instance = null;
			applicationIsQuitting = true;
		}

		#endregion

	}
}
