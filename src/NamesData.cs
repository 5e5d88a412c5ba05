/*
 * Hands out names from Names without repeats until each has been used once, then falls back to
 * random picks that may repeat. InitNewIndexes must be called first to build the index pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NamesData
{
    public string PlayerName;
    public List<string> Names;
    private List<int> m_Indexes;

    public void InitNewIndexes()
    {
        this.m_Indexes = new List<int>();

        for (int i = 0; i < this.Names.Count; i++)
        {
            this.m_Indexes.Add(i);
        }
    }

    public string GetNewName()
    {
        if (this.m_Indexes.Count > 0)
        {
            int l_index = UnityEngine.Random.Range(0, this.m_Indexes.Count);
            string l_rez = this.Names[this.m_Indexes[l_index]];

            this.m_Indexes.RemoveAt(l_index);

            return l_rez;
        }

        // Once the pool is used up this picks any name again, which needs Names to be non-empty.
        return this.Names[UnityEngine.Random.Range(0, this.Names.Count)];
    }
}
