/// <summary>
/// Names analytics targets and fixed combinations of them, with ALL as the default, 0.
/// </summary>
public enum ANALYTIC_MODULE
{
	ALL,
	UNITY,
	FIREBASE,
	APPSFLYER,
	FACEBOOK,
	UNITY_FIREBASE,
	UNITY_APPFLYER,
	UNITY_FACEBOOK,
	UNITY_FIREBASE_APPSFLYER,
	UNITY_APPFLYER_FACEBOOK,
	UNITY_FACEBOOK_FIREBASE,
	ALL_EXCLUDE_APPSFLYER
}
