using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Description: The ObjectPool inherits the singleton base class. The object of type ObjectPool, which is unique
/// in the whole instance application runtime. Each time you access the object, the constructor of the class is not invoked
/// directly. Instead, it gets a reference to the unique instance and access it. Notice that this is not a real
/// singleton because an instance of this class can be instanced by others if needed.
/// </summary>
public class MKObjectPool : MKSingletonMB<MKObjectPool>
{
    /* object pool size */
    public int DefaultCount = 20;

    /* list of prefabs */
    [System.Serializable]
	public class ObjectPoolEntry
    {
        [SerializeField] public GameObject Prefab;
        [SerializeField] public int Count;
    }

    public List<ObjectPoolEntry> Entries;

    private List<List<GameObject>> m_Pool;

    protected GameObject m_ContainerObject;

    protected override void awake()
    {
        base.awake();
        m_ContainerObject = this.gameObject;
        transform.RemoveAllChild();
        m_Pool = new List<List<GameObject>>();

        if(Entries == null)
        {
            Entries = new List<ObjectPoolEntry>();
        }
        // Loop over the prefab entry list, and instantiate all the entries.
        for (int i = 0; i < Entries.Count; i++)
        {
            ObjectPoolEntry Entry = Entries[i];
            Entry.Count = Entry.Count > 0 ? Entry.Count : DefaultCount;

            // Create a list of objects in the pool
            m_Pool.Add(new List<GameObject>());

            // Loop over the entry count and create a new list node.
            for (int j = 0; j < Entry.Count; j++)
            {
                GameObject obj = Object.Instantiate(Entry.Prefab);
                obj.name = Entry.Prefab.name;
                PoolObject(obj); // Pool
            }
        }
    }

    public GameObject GetObjectForType(GameObject i_ObjectType)
    {
        return GetObjectForType(i_ObjectType.name, false, null);
    }

    public GameObject GetObjectForType(GameObject i_ObjectType, Transform i_Parent)
    {
        return GetObjectForType(i_ObjectType.name, false, i_Parent);
    }

    public GameObject GetObjectForType(GameObject i_ObjectType, bool i_OnlyPooled)
    {
        return GetObjectForType(i_ObjectType.name, i_OnlyPooled);
    }

    public GameObject GetObjectForType(string i_ObjectType, bool i_OnlyPooled)
    {
        return GetObjectForType(i_ObjectType, i_OnlyPooled, null);
    }

    public GameObject GetObjectForType(string i_ObjectType, bool i_OnlyPooled, Transform i_Parent)
    {
        for (int i = 0; i < Entries.Count; i++)
        {
            GameObject Prefab = Entries[i].Prefab;

            // Check to see if the name matches
            if (Prefab.name == i_ObjectType)
            {
                // Check if there are any in the pool
                if (m_Pool[i].Count > 0)
                {
                    // Grab the first object
                    GameObject obj = m_Pool[i][0];
                    m_Pool[i].RemoveAt(0);
                    obj.transform.SetParent(i_Parent, false);
                    return obj;
                }
                else if (!i_OnlyPooled)
                {
                    GameObject obj = Object.Instantiate(Entries[i].Prefab, i_Parent);

                    obj.name = Entries[i].Prefab.name;

                    return obj;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Return an object to the pool of its prefab.
    /// </summary>
    public void PoolObject(GameObject obj)
    {
        // Find the correct pool to add it to.
        for (int i = 0; i < Entries.Count; i++)
            //Since you cant clone prefabs at runtime, check for a name change.
            if (Entries[i].Prefab.name == obj.name)
            {
                // Disable the object
                obj.SetActive(false);
                // Stick it with the others.
                obj.transform.SetParent(m_ContainerObject.transform, false);
                //Pool the object
                m_Pool[i].Add(obj);
                break;
            }
    }
}
