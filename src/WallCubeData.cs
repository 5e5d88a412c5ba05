/// <summary>
/// A serializable class that holds no data.
/// </summary>
[System.Serializable]
public class WallCubeData
{
}
