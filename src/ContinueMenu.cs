using UnityEngine;

public class ContinueMenu : MonoBehaviour
{
    public GameObject Root;
}
