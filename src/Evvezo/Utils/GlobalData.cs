using UnityEngine;

namespace Evvezo.Utils
{
	public class GlobalData : MonoBehaviour
	{
	}
}
