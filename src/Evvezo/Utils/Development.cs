using UnityEngine;

namespace Evvezo.Utils
{
	public static class Development
	{
		public static void Log(string message)
		{
			Log(message, LogType.Log);
		}

		public static void Log(string message, LogType type)
		{
			switch (type)
			{
				case LogType.Error:
				case LogType.Assert:
				case LogType.Exception:
					Debug.LogError(message);
					break;
				case LogType.Warning:
					Debug.LogWarning(message);
					break;
				default:
					Debug.Log(message);
					break;
			}
		}
	}
}
