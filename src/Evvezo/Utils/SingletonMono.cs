using UnityEngine;

namespace Evvezo.Utils
{
	/// <summary>
	/// MonoBehaviour singleton: the scene's T, or a new object with one.
	/// </summary>
	public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
					if (instance == null)
					{
						instance = new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}

				return instance;
			}
		}
	}
}
