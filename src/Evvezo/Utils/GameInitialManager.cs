using UnityEngine;

namespace Evvezo.Utils
{
	public class GameInitialManager : SingletonMono<GameInitialManager>
	{
		InitialSettingData initSettingData;

		/// <summary>
		/// Read from Resources/InitialSettingData.json on first use.
		/// </summary>
		public InitialSettingData InitSettingData
		{
			get
			{
				if (initSettingData == null)
				{
					initSettingData = JsonUtility.FromJson<InitialSettingData>(Resources.Load<TextAsset>("InitialSettingData").text);
				}

				return initSettingData;
			}
		}

		void Start()
		{
			AdHelper.Instance.Initialize(InitSettingData.ironsrc_android_key, UserPropertiesTracker.Instance);
		}
	}
}
