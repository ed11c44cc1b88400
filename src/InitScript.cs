/*
 * Sets up launch tracking and a 60 fps target, then makes one persistent copy of each initObjects
 * prefab whose name is not already in the scene.
 */
using UnityEngine;

public class InitScript : MonoBehaviour {
	public GameObject[] initObjects;
	public string myAppBundleId = "com.vellafen.android.sodadrops";

	#region Private methods
	private void Awake()
	{
		AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setAppID(myAppBundleId);
		AppsFlyer.trackAppLaunch();


		Application.targetFrameRate = 60;
		
		foreach (GameObject gameObject in initObjects)
		{
			GameObject item = GameObject.Find(gameObject.name);
			if (item == null) //not instantiated yet
			{
				GameObject newObject = Instantiate(gameObject);
				// Renaming drops Unity's "(Clone)" suffix so the name lookup above finds this copy
				// on later scene loads.
				newObject.name = gameObject.name;
				DontDestroyOnLoad(newObject);
			}
		}
	}
	#endregion
}
