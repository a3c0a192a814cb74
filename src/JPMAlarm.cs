/*
 * Schedules local notifications through PriveLio.Alarm. Each register method first removes its own
 * alarm by ID, so calling it again replaces the alarm instead of adding a second one. Each
 * register method does nothing while ReceiveNoti is off.
 */
using UnityEngine;

public static class JPMAlarm {

	public static void Register() {
		RegisterDailyAlarm();
		RegisterDay7RewardAlarm();
	}

	public static void UnregisterAll() {
		PriveLio.Alarm.AllUnregister();
	}

	/// <summary>
	/// 알람 요소
	/// </summary>
	public static bool ReceiveNoti {
		get {
			// Defaults to on when the preference has never been written.
			return PlayerPrefs.GetInt("ReceiveNoti", 1) == 1;
		} set {
			PlayerPrefs.SetInt("ReceiveNoti", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static void RegisterDailyAlarm() {
		if(!ReceiveNoti) return;
		UnregisterDailyAlarm();
		string title = "❤ Fruit Jam ❤";
        string[] message = new string[]
        {
			"Yummy! Sweet levels are waiting for you! Play now!",
			"Juicy! Fruity levels are waiting for you! Play now!",
			"Gift only for you! Get it now and play Fruit Jam!",
			
			"Daisy needs help! Only YOU can help!",
			"Daisy says : “Could you help me make the fruit jam?”",
			"Daisy says : “Let’s connect the fruits with me!”",
			"Come on! It’s FRUIT JAM TIME !",
		};

		// Random.Range with ints excludes the upper bound, so the alarm falls tomorrow between
		// 12:10 and 12:49 local time.
		int min = UnityEngine.Random.Range(10, 50);
        System.DateTime time = System.DateTime.Today.AddDays(1);

		time = time.AddHours(12).AddMinutes(min);

        int randomIndex = UnityEngine.Random.Range(0, message.Length);
        string fullMessage = message[randomIndex];

		PriveLio.Alarm.Register("DailyAlarm", title, fullMessage, time, false);
	}

	public static void RegisterDay7RewardAlarm() {
		if(!ReceiveNoti) return;
		UnregisterDay7RewardAlarm();

		// Fires exactly 24 hours after the call.
		System.DateTime time = System.DateTime.Now.AddDays(1);
		string title = "⭐ Fruit Jam ⭐";
		string message = "Daily reward waiting for you!";
		PriveLio.Alarm.Register("Day7RewardAlarm", title, message, time, false);
	}

	public static void UnregisterDay7RewardAlarm() {
		PriveLio.Alarm.Unregister("Day7RewardAlarm");
	}

	public static void UnregisterDailyAlarm() {
		PriveLio.Alarm.Unregister("DailyAlarm");
	}
}
