/*
 * Schedules local notifications whose text and delay come from the LocalPush table, rotating among
 * messages that share the same delay. GetInstance creates one instance lazily, using
 * double-checked locking. Schedule replaces the stored last-played time with now and uses the
 * elapsed minutes to advance rows whose Minutes threshold has passed. It then schedules a
 * notification for each row now at priority 1.
 */
using UnityEngine;
using System;
using System.Globalization;

public class UnityLocalNotifications {

	private static UnityLocalNotifications instance = null;
	
	private UnityLocalNotifications() {
	}
	
	private static object olock = new object();	
	
	public static UnityLocalNotifications GetInstance(){
		if (UnityLocalNotifications.instance == null) {
			lock(olock) {
				if (UnityLocalNotifications.instance == null) {
					UnityLocalNotifications.instance = new UnityLocalNotifications ();
				}
			}
		}
		return UnityLocalNotifications.instance;
	}

	public void UnSchedule(){
		NotificationManager.Instance.UnscheduleAll ();
		Debug.LogError ("Local push canceled.");
	}
	public void Schedule(string strPathOfIcon = "", string strSound = "", string strTitle = "") {
		
		string timeSincePlayed = AdjustaballPrefs.getTimeSincePlayed();
		AdjustaballPrefs.setTimeSincePlayed(DateTime.Now.ToString(CultureInfo.InvariantCulture));
		DateTime lastDate;
		// A missing or unparsable stored time falls back to now, which makes the elapsed time
		// zero, so only rows with Minutes of 0 or less rotate.
		if (!DateTime.TryParse (timeSincePlayed, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastDate)) {
			lastDate = DateTime.Now;
		}
		TimeSpan tsTimeSincePlayed = DateTime.Now - lastDate;
		
		SQLFormater sf = new SQLFormater("LocalPush");
		
		if(DAL.IsTableExist(sf)){
			
			Debug.LogError("Local push step 1.");
			// Priority 1 wraps to the number of rows that share its Minutes, and every other
			// priority drops by one. For example, three rows at Minutes 60 with priorities 1, 2
			// and 3 become 3, 1 and 2 after an hour away.
			string query = "UPDATE LocalPush SET Priority = CASE WHEN (CAST(LocalPush.Priority as integer) = 1) THEN (select count(*) from LocalPush b where b.Minutes = LocalPush.Minutes) ELSE (LocalPush.Priority - 1) END WHERE (CAST(Minutes as integer) <= "+Math.Floor(tsTimeSincePlayed.TotalMinutes)+")";
			
			DAL.FreeSQLNonQuery(query);
			
			DataTable dt = DAL.FreeSQLQuery(" SELECT Minutes, String  FROM LocalPush  WHERE CAST(Priority as integer) = 1 ");
			String Text = string.Empty;
			int from = 0;
			int to;
			object mo, so;
			string In = string.Empty;
			
			
			Debug.LogError("Local push step 2.");
			foreach (DataRow row in dt.Rows) {
				if (row.TryGetValue("String", out so)) {
					Debug.LogError("Local push step 3.");
					Text = Convert.ToString (so);
					Text = Text.Replace("[X]", AdjustaballPrefs.getLevelReached().ToString());
					Debug.LogError("Local push step 4.");
				} else {
					continue;
				}
				if (row.TryGetValue ("Minutes", out mo)) {
					
					In = mo.ToString ();
					Debug.LogError("Local push step 5.");
				} else {
					continue;
				}
				if (int.TryParse (In, out from)) {
					Debug.LogError("Local push step 6.");
					// The delay passed on is Minutes times 60, so 90 gives 5400, and a row whose
					// Minutes is not an integer is skipped.
					to = 60 * from;
					NotificationManager.Instance.ScheduleNotification("Adjustaball", Text, to);
					Debug.LogError("Local push scheduled.");
				}
			}
		} else {
			Debug.LogError("LocalPush table does not exist");
		}
	}
}
