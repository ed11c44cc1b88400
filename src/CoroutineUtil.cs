using UnityEngine;
using System.Collections;

public static class CoroutineUtil {

	//waits unscaled seconds, so it runs on while Time.timeScale is 0
	public static IEnumerator WaitForRealSeconds(float time)
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time) {
			yield return null;
		}
	}
}
