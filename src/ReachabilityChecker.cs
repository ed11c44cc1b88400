/*
 * Reports whether the device is online, showing a message asking the user to connect when it is
 * not.
 */
using UnityEngine;

public class ReachabilityChecker : MonoBehaviour {

	public static bool IsReachable(){
		InternetChecker internetChecker = new InternetChecker ();
		
		if (!internetChecker.IsOnline ()) { //isn't online
			AndroidMessage.Create("Adjustaball", "Please connect to the internet to use this feature.");
			return false;
		} else { //is online
			return true;
		}
	}
}
