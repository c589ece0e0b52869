// Stand-ins for the game's outside services: Unity Analytics, the Facebook SDK, OneSignal push, local notifications, the iOS and Game Center namespaces, and empty namespaces that src only names in a using.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Analytics {
	public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2 }
	/// <summary>No analytics service is reached: each event is recorded in Sent and logged.</summary>
	public static class Analytics {
		public static readonly List<(string name, IDictionary<string, object> data)> Sent = new List<(string, IDictionary<string, object>)>();
		public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data) {
			Sent.Add((name, data == null ? null : new Dictionary<string, object>(data)));
			Debug.Log("[Analytics] " + name + (data == null ? "" : " " + string.Join(", ", data)));
			return AnalyticsResult.Ok;
		}
		public static AnalyticsResult CustomEvent(string name) { return CustomEvent(name, null); }
	}
}

namespace UnityEngine.iOS { public static class Device { public static string generation = "Unknown"; } }
namespace UnityEngine.SocialPlatforms.GameCenter { public class GameCenterPlatform { } }

namespace Facebook.Unity {
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public interface IResult { string Error { get; } bool Cancelled { get; } string RawResult { get; } }
	public interface IAppInviteResult : IResult { }
	/// <summary>No Facebook service is reached: Init succeeds at once, requests answer cancelled.</summary>
	public static class FB {
		public static bool IsInitialized { get; private set; }
		public static void Init(InitDelegate onInit) { IsInitialized = true; onInit?.Invoke(); }
		public static void ActivateApp() { }
		public static class Mobile {
			class CancelledResult : IAppInviteResult { public string Error { get { return null; } } public bool Cancelled { get { return true; } } public string RawResult { get { return ""; } } }
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback) { callback?.Invoke(new CancelledResult()); }
		}
	}
}

/// <summary>No push service is reached: initialisation is logged and no notification arrives.</summary>
public static class OneSignal {
	public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }
	public enum OSInFocusDisplayOption { None, InAppAlert, Notification }
	public delegate void NotificationReceived(OSNotification notification);
	public delegate void NotificationOpened(OSNotificationOpenedResult result);
	public delegate void IdsAvailableCallback(string playerID, string pushToken);
	public class UnityBuilder {
		public UnityBuilder HandleNotificationReceived(NotificationReceived d) { return this; }
		public UnityBuilder HandleNotificationOpened(NotificationOpened d) { return this; }
		public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption o) { return this; }
		public UnityBuilder Settings(Dictionary<string, bool> s) { return this; }
		public void EndInit() { Debug.Log("[OneSignal] initialised (stand-in, no push service)"); }
	}
	public static void SetLogLevel(LOG_LEVEL log, LOG_LEVEL visual) { }
	public static UnityBuilder StartInit(string appId) { return new UnityBuilder(); }
	public static void IdsAvailable(IdsAvailableCallback cb) { }
}
public class OSNotification { public OSNotificationPayload payload = new OSNotificationPayload(); public bool isAppInFocus; }
public class OSNotificationPayload { public string title = "", body = "", notificationID = ""; public Dictionary<string, object> additionalData = new Dictionary<string, object>(); }
public class OSNotificationOpenedResult { public OSNotification notification = new OSNotification(); }

namespace Assets.SimpleAndroidNotifications {
	public enum NotificationIcon { Bell, Clock, Heart, Star, Message }
	/// <summary>Local notifications are a device's: the stand-in keeps the scheduled ones in a list.</summary>
	public static class NotificationManager {
		public static readonly List<(DateTime due, string title, string message)> Scheduled = new List<(DateTime, string, string)>();
		public static int Send(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell) {
			Scheduled.Add((DateTime.Now + delay, title, message));
			return Scheduled.Count;
		}
		public static void CancelAll() { Scheduled.Clear(); }
	}
}

// src names these namespaces in a using and calls nothing in them; a namespace needs one type to exist.
namespace DG.Tweening { public static class Placeholder { } }
namespace EasyWebCam { public static class Placeholder { } }
namespace CustomExtensions { public static class Placeholder { } }
