using System;
using System.Collections;
using System.Threading.Tasks;
using Firebase.RemoteConfig;

namespace Evvezo.Utils
{
	public class FirebaseManager : SingletonMono<FirebaseManager>
	{
		public static event Action OnRemoteFetchComplete;

		IEnumerator Start()
		{
			// The fetch answers on a later frame, once the scene's scripts have subscribed in their Start.
			yield return null;

			Task fetch = FirebaseRemoteConfig.FetchAsync();
			while (!fetch.IsCompleted)
			{
				yield return null;
			}

			FirebaseRemoteConfig.ActivateFetched();
			Development.Log("Firebase - remote config fetched");

			if (OnRemoteFetchComplete != null)
			{
				OnRemoteFetchComplete();
			}
		}

		public string GetStringValueRemoteConfig(string key)
		{
			return FirebaseRemoteConfig.GetValue(key).StringValue;
		}

		public int GetIntValueRemoteConfig(string key)
		{
			return (int)FirebaseRemoteConfig.GetValue(key).LongValue;
		}

		public bool GetBoolValueRemoteConfig(string key)
		{
			return FirebaseRemoteConfig.GetValue(key).BooleanValue;
		}
	}
}
