using UnityEngine;

/// <summary>
/// A base classes that automatically creates a singleton monobehaviour. You can even access this game object
/// and components attached to it within the Awake() function of other monobehac classes because Unity
/// is calling Awake() method of all monobehaviours before Start() method is called for any of them. 
/// This only works with Unity builds 4.2.0 and above. For earlier builds, it can be done by specifying
///	a awake order.
/// </summary>
public class MKSingletonMB<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_Instance;
	public bool DontDestroyLoad;
	// constructor
	public MKSingletonMB () { }

	/// <summary>
	/// Gets the instance of this class
	/// </summary>
	public static T Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = (T)FindObjectOfType(typeof(T));
				if (FindObjectsOfType(typeof(T)).Length > 1)
				{
					Debug.LogError("[Singleton] multiple instances of '" + typeof(T) + "' found!");
				}
				if (s_Instance == null)
				{
					GameObject singleton = new GameObject();
					s_Instance = singleton.AddComponent<T>();
					singleton.name = "(singleton) " + typeof(T).ToString();
					Debug.Log("[Singleton] An instance of '" + typeof(T) + "' was created: " + singleton);
				}
				else
				{
					Debug.Log("[Singleton] Using instance of '" + typeof(T) + "': " + s_Instance.gameObject.name);
				}
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// awake instance on awake
	/// </summary>
	public void Awake()
    {
		if(s_Instance == null)
        {
            s_Instance = this.gameObject.GetComponent<T>();
            if (DontDestroyLoad)
            {
                setDontDestroyOnLoad();
            }

            awake();
        }
		else if(this == s_Instance)
        {
			if (DontDestroyLoad)
			{
				setDontDestroyOnLoad();
			}

			awake();
        }
		else
        {
			Destroy(this.gameObject);
        }
	}

    public void OnDestroy()
    {
        onDestroy();
    }

    /// <summary>
    /// set this object to dont destroy on load to keep this game object across other scenes.
    /// </summary>
    protected void setDontDestroyOnLoad()
    {
        DontDestroyLoad = true;
        if(DontDestroyLoad)
        {
			if (this.transform.parent != null)
			{
				this.transform.parent = null;
			}
			DontDestroyOnLoad(this.gameObject);
        }
    }

    protected virtual void awake()
    {

    }

    protected virtual void onDestroy()
    {

    }
}
