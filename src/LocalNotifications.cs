using System;
using System.Collections.Generic;
using SYRIVO.GameShared;

/// <summary>
/// The device's local notifications. Nothing is shown: the scheduled ones are kept in Scheduled.
/// </summary>
public class LocalNotifications : SingletonBehaviour<LocalNotifications> {

	public class Notification {
		public DateTime FireTime;
		public string Title;
		public string Body;
	}

	public List<Notification> Scheduled { get; } = new List<Notification>();

	/// <summary>
	/// Whether the player was asked to allow notifications, which iOS needs before any is shown.
	/// </summary>
	public bool Registered { get; private set; }

	public void RegisterIOSNotifications() {
		Registered = true;
	}

	public void SetNotification(int seconds, string title, string body) {
		Scheduled.Add(new Notification { FireTime = DateTime.UtcNow.AddSeconds(seconds), Title = title, Body = body });
		Logging.Log("Notification in " + seconds + " s: " + title);
	}

	public void ResetAllNotifications() {
		Scheduled.Clear();
	}
}
