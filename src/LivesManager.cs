using System;
using UnityEngine;

/// <summary>
/// The only place lives change. Each life lost leaves a penalty in the save (SaveData.livePenalties,
/// UTC ticks at which that life's regeneration began); lives come back one at a time, each
/// GlobalController.livesRegentime minutes after the one before.
/// </summary>
public class LivesManager : MonoBehaviour {
	
	public static LivesManager Instance = null;
	
	/// <summary>
	/// The UTC clock, read once when the game starts and then advanced by the time the game has run,
	/// so a change of the device clock mid-session does not move the timers.
	/// </summary>
	static long _clockStart = DateTime.UtcNow.Ticks - (long)(Time.realtimeSinceStartup * TimeSpan.TicksPerSecond);
	static long Now { get { return _clockStart + (long)(Time.realtimeSinceStartup * TimeSpan.TicksPerSecond); } }
	
	void Awake() {
		if(Instance == null) {
			Instance = this;
		}
	}
	
	static long RegenTicks { get { return TimeSpan.FromMinutes(GlobalController.livesRegentime).Ticks; } }
	
	void Update() {
		if(PlayerManager.HasLoaded && PlayerManager.Instance != null) {
			RegenerateLives();
		}
	}
	
	/// <summary>
	/// Gives back every life whose regeneration time has passed; saves when one came back.
	/// </summary>
	void RegenerateLives() {
		var data = PlayerManager.Instance._PlayerSaveData;
		long now = Now;
		bool changed = false;
		
		while(data.livePenalties.Count > 0 && now >= data.livePenalties[0] + RegenTicks) {
			data.livePenalties.RemoveAt(0);
			data.lives = Mathf.Min(data.lives + 1, GlobalController.livesMaximum);
			changed = true;
		}
		// A full stock has nothing left to regenerate, nor a notification to wait for.
		if(data.lives >= GlobalController.livesMaximum && data.livePenalties.Count > 0) {
			data.livePenalties.Clear();
			changed = true;
		}
		if(changed && data.livePenalties.Count == 0 && Common.Instance != null) {
			Common.Instance.Notifications_ClearLocal();
		}
		
		if(changed) {
			PlayerManager.Instance.SavePlayerData();
		}
	}
	
	public void LoseLife() {
		var data = PlayerManager.Instance._PlayerSaveData;
		if(data.lives <= 0) {
			return;
		}
		
		long now = Now;
		// A life starts regenerating when the one before it is back, or now when none is pending.
		long start = now;
		if(data.livePenalties.Count > 0) {
			start = Math.Max(now, data.livePenalties[data.livePenalties.Count - 1] + RegenTicks);
		}
		
		data.lives--;
		data.livePenalties.Add(start);
		PlayerManager.Instance.SavePlayerData();
		
		ScheduleLivesFullNotification();
	}
	
	public void RefillLives() {
		var data = PlayerManager.Instance._PlayerSaveData;
		data.lives = GlobalController.livesMaximum;
		data.livePenalties.Clear();
		
		if(Common.Instance != null) {
			Common.Instance.Notifications_ClearLocal();
		}
	}
	
	/// <summary>
	/// True while a lost life is waiting to come back.
	/// </summary>
	public bool HasLoseLife() {
		return PlayerManager.Instance._PlayerSaveData.livePenalties.Count > 0;
	}
	
	/// <summary>
	/// Minutes and seconds until the next life, as "mm:ss"; empty when none is pending.
	/// </summary>
	public string GetTimerTickString() {
		var data = PlayerManager.Instance._PlayerSaveData;
		if(data.livePenalties.Count == 0) {
			return string.Empty;
		}
		
		long left = Math.Max(0, data.livePenalties[0] + RegenTicks - Now);
		TimeSpan span = TimeSpan.FromTicks(left);
		return ((int)span.TotalMinutes).ToString("00") + ":" + span.Seconds.ToString("00");
	}
	
	/// <summary>
	/// One local notification for the moment every life is back; the previous one is replaced.
	/// </summary>
	void ScheduleLivesFullNotification() {
		var data = PlayerManager.Instance._PlayerSaveData;
		if(Common.Instance == null || data.livePenalties.Count == 0) {
			return;
		}
		
		long full = data.livePenalties[data.livePenalties.Count - 1] + RegenTicks;
		Common.Instance.Notifications_ClearLocal();
		Common.Instance.Notifications_SchedualLocal("Lives", "Your lives are full again!", TimeSpan.FromTicks(Math.Max(0, full - Now)));
	}
}
