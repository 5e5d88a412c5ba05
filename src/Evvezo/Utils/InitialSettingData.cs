/*
 * Plain serializable record of project-wide settings: purchase product ids, per-platform build
 * profiles, SDK keys, feature switches and Android signing values. It holds data only and has no
 * methods, so other code reads and writes its public fields directly.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Evvezo.Utils
{
	/// <summary>
	/// Lets Unity's serializer store the public fields, so the whole object can be saved or edited
	/// as one unit.
	/// </summary>
	[System.Serializable]
	public class InitialSettingData
	{
		// Account
		public bool enable_gm_tool = false;
		// In-App Product
		public List<string> consumable_product_ids;
		/// <summary>
		/// Like the other product lists, this one has no initializer, so a new instance holds null
		/// here until a list is assigned.
		/// </summary>
		public List<string> nonconsumable_product_ids;
		public List<string> subcription_product_ids;

		// Profile
		public string android_product_name  = string.Empty;
		public string android_company_name = string.Empty;
		public string android_bundle_id = string.Empty;
		public string android_build_version = string.Empty;
		/// <summary>
		/// One string holds several symbols separated by semicolons, which is the form Unity
		/// expects for define symbols.
		/// </summary>
		public string android_scripting_define_symbol = "RECEIPT_VALIDATION;SUBSCRIPTION_MANAGER";
		public string android_path_export_folder = string.Empty;
		public string android_path_android_sdk = string.Empty;
		public string android_project_android_name = "BuildGameMinimize";
		public string android_script_pc = "build_win.bat";
		public string android_script_mac = "build_mac.bash";
		public string android_name_apk = string.Empty;

		public string ios_product_name = string.Empty;
		public string ios_company_name = string.Empty;
		public string ios_bundle_id = string.Empty;
		public string ios_build_version = "1.0.0";
		public string ios_scripting_define_symbol = "RECEIPT_VALIDATION;SUBSCRIPTION_MANAGER";
		public string ios_team_devepler_id = string.Empty;

		// System
		public string ironsrc_android_key = string.Empty;
		public string ironsrc_ios_key = string.Empty;
		public string appsflyer_dev_key = string.Empty;
		public string appsflyer_ios_itune_app_id = string.Empty;
		
		public bool enable_appsflyer = true;
		public bool enable_log_analytics = true;


		// Android
		public string android_keystore_name = @"/Users/builder/game_framework_base/ToolAndLibrary/Build/Android/BuildGameMinimize/Keystore/Evvezo.keystore";
		public string android_keystore_pass = "KEYSTORE_PASSWORD";
		public string android_keyalias_name = "evvezo";
		public string android_keyalias_pass = "KEYALIAS_PASSWORD";
		public string android_path_export_apk = string.Empty;
	}
}
