/*
 * Counts the device as online whenever reachability is anything other than NotReachable.
 */
using UnityEngine;

public class InternetChecker {

	public bool IsOnline(){
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
