/*
 * Serializable reward settings: a PlaceToNextLevel threshold and a list of integer prizes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class PlaceData
{		
	public int PlaceToNextLevel;
	public List<int> Prizes;
}
