/*
 * Static bridge that schedules or cancels local notifications through a static Android Java
 * method.
 */
using System;
using UnityEngine;

public class PushNotificationWrapper {

	/// <summary>
	/// Created once when the class is first used.
	/// </summary>
	private static AndroidJavaClass androidClass = new AndroidJavaClass("com.torrotor.PushNotifications.AndroidBridge");
	
	public static void Init()
	{
	}
	
	/// <summary>
	/// Cancels by sending the same id with the cancel flag, zero seconds and empty text. The id
	/// must match the one used when scheduling.
	/// </summary>
	public static void CancelLocalNotification(int id)
	{
		ShowLocalNotification(0, DateTime.Now, String.Empty, String.Empty, id, true);
	}
	
	public static void ShowLocalNotification(DateTime time, string message, int id)
	{
		// Converts the target time to whole seconds from now, truncated. A time in the past gives
		// a negative count.
		ShowLocalNotification((long)(time - DateTime.Now).TotalSeconds, time, message, String.Empty, id, false);
	}
	
	private static void ShowLocalNotification(long seconds, DateTime time, string alertBody, string alertAction, int id, bool cancel)
	{
		// Passed in this order: message, delay seconds as a string, id, cancel flag.
		object[] param = new object[4];
		param[0] = alertBody;
		param[1] = seconds.ToString();
		param[2] = id;
		param[3] = cancel;
		
		((AndroidJavaObject)androidClass).CallStatic("SendLocalNotification", param);
	}
}
