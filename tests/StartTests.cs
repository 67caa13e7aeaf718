/*
 * Covers the first launch and a relaunch: the age gate, the bounds it accepts and what it enables.
 * It also covers drop-bank recharge, paused notifications, language fallback, sound, page loading,
 * the FPS label and ad placements. `Bank` sets the drop count and moves `lastDropRechargeTime` in
 * PlayerPrefs back by a number of recharge periods. A relaunch or the next frame then adds the
 * drops that period allows. `Ticks` reads the time field of a queued notification.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	static sbGameData D { get { return sbGameData.Instance; } }
	/// <summary>
	/// One drop recharge period, in `DateTime` ticks.
	/// </summary>
	static long P { get { return sbGameData.dropRechargeTicks; } }

	static void Bank(int drops, double periodsAgo)
	{
		D.UpdateDropBank(drops - D.dropsInBank, false);
		// For example, `periodsAgo` of 1.5 puts the last recharge one and a half periods back, so
		// one whole period is due.
		PlayerPrefs.SetString("lastDropRechargeTime", (DateTime.Now.Ticks - (long)(periodsAgo * P)).ToString());
	}

	static void FirstLevel()
	{
		Play.Fresh();
		Play.Run(8);
		Play.Answer("25");
		Play.Run(12);
	}

	static long Ticks(int i)
	{
		// Notifications are strings with a `|`-separated time field at index 1.
		return long.Parse(NativeBridge.notifications[i].Split('|')[1]);
	}

	[Fact]
	public void FirstLaunchAsksTheAgeThenPlaysTheFirstLevel()
	{
		Play.Fresh();
		Play.Run(8);
		// Eight seconds in, scene 1 is loaded and the age alert is open.
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(NativeBridge.openAlert);
		Play.Answer("25");
		Play.Run(12);
		Assert.NotNull(sbLevel.Instance);
		Assert.Equal("Game", sbMainController.Instance.currentPage);
		Assert.True(D.HasSeenVideo(0));
		int played = D.statsTimePlayed;
		// A relaunch on the same data skips the age gate and the first level, goes to the main
		// menu and keeps adding time played.
		Play.Launch();
		Play.Run(10);
		Assert.Null(NativeBridge.openAlert);
		Assert.Equal("MenuMain(Clone)", sbMainController.Instance.currentPage);
		Assert.True(D.statsTimePlayed > played);
	}

	[Fact]
	public void AgeGateKeepsAValidAge()
	{
		Play.Fresh();
		Play.Run(8);
		Play.Answer("abc");
		Assert.Equal("Please enter a valid age", NativeBridge.openAlert.title);
		Play.Answer("25");
		Assert.Null(NativeBridge.openAlert);
		Play.Run(12);
		Play.Launch();
		Play.Run(10);
		Assert.Null(NativeBridge.openAlert);
		// An adult's main menu shows both social buttons.
		Play.Find("MenuMain(Clone)/Facebook/Button");
		Play.Find("MenuMain(Clone)/GooglePlus/Button");
	}

	[Fact]
	public void AgeBounds()
	{
		Play.Fresh();
		Play.Run(8);
		// Ages 0 and 150 keep the alert open. Age 149 is accepted.
		foreach (string age in new[] { "0", "150", "149" })
		{
			Assert.NotNull(NativeBridge.openAlert);
			Play.Answer(age);
		}
		Assert.Null(NativeBridge.openAlert);
		foreach (string age in new[] { "13", "12" })
		{
			Play.Fresh();
			Play.Run(8);
			Play.Answer(age);
			// 13 is old enough and 12 is not. The 12-year-old's data is left for the relaunch
			// below, whose menu hides both social buttons.
			Assert.Equal(age == "13", D.isUserOldEnough());
		}
		Play.Run(12);
		Play.Launch();
		Play.Run(10);
		Assert.Null(GameObject.Find("MenuMain(Clone)/Facebook/Button"));
		Assert.Null(GameObject.Find("MenuMain(Clone)/GooglePlus/Button"));
	}

	[Fact]
	public void DropBankRefillsAndPauseSchedulesNotifications()
	{
		FirstLevel();
		Bank(5, 1.5);
		long old = D.lastDropRechargeTime;
		Play.Run(0.1f);
		Assert.Equal(6, D.dropsInBank);
		// Only one whole period has passed, so one drop is added. The recharge time moves forward
		// by exactly one period rather than to now, so the leftover half period carries over.
		Assert.Equal(old + P, D.lastDropRechargeTime);
		Engine.ApplicationPause(true);
		Engine.ApplicationPause(true);
		// Pausing twice still leaves three notifications queued, not six.
		Play.Run(1);
		Assert.True(sbHUDController.Instance.isPaused);
		Assert.Equal(3, NativeBridge.notifications.Count);
		Assert.Equal(1728000000000L, Ticks(1));
		Assert.Equal(6048000000000L, Ticks(2));
	}

	[Fact]
	public void RechargeCountsWholePeriodsUpToTheMaximum()
	{
		Play.ToMainMenu();
		Bank(5, 30);
		Play.Launch();
		Play.Run(1);
		// Thirty periods would add far more drops than the bank holds, so the count stops at
		// `maxDropsInBank`.
		Assert.Equal(sbGameData.maxDropsInBank, D.dropsInBank);
	}

	[Fact]
	public void NotificationTimeIsUntilTheBankIsFull()
	{
		Play.ToMainMenu();
		Bank(9, 0.25);
		Engine.ApplicationPause(true);
		// With 9 drops and a quarter period already gone, the next drop is 3/4 of a period away.
		// The other `maxDropsInBank - 10` drops then need a whole period each. Up to 10,000,000
		// ticks, one second, may pass before the read.
		long full = P * 3 / 4 + (sbGameData.maxDropsInBank - 10) * P;
		Assert.InRange(Ticks(0), full - 10000000L, full);
		Bank(10, 0.25);
		Engine.ApplicationPause(true);
		Assert.Equal(2, NativeBridge.notifications.Count);
	}

	[Fact]
	public void UnknownLanguageFallsBackToEnglish()
	{
		Play.ToMainMenu();
		D.language = "Klingon";
		Play.Launch();
		Play.Run(10);
		Assert.Equal("English", D.language);
		Assert.Equal("OK", Localization.instance.Get("menu_ok"));
	}

	[Fact]
	public void SoundPlaysClipsMusicAndFollowsThePhone()
	{
		FirstLevel();
		sbSoundManager sound = sbSoundManager.Instance;
		AudioSource music = sound.GetComponent<AudioSource>();
		Assert.Equal("world0", music.clip.name);
		Assert.NotNull(sound.GetAudioClip("Win"));
		Assert.NotNull(sound.GetRandomAudioClipFromGroup(sbSoundManager.SoundGroup.SPLAT));
		GameObject phone = GameObject.Find(NativeBridge.musicObjectName);
		phone.SendMessage(NativeBridge.musicCallback, "pause");
		// The phone's music callbacks mute and restore the music. Losing audio focus clears
		// `audioFocus`, and resuming the app takes it back.
		Assert.Equal(0f, music.volume);
		phone.SendMessage(NativeBridge.musicCallback, "resume");
		Assert.Equal(1f, music.volume);
		phone.SendMessage(NativeBridge.musicCallback, "loss");
		Assert.False(NativeBridge.audioFocus);
		Engine.ApplicationPause(false);
		Assert.True(NativeBridge.audioFocus);
	}

	[Fact]
	public void PagingFadesLoadsIgnoresTapsAndGoesBack()
	{
		Play.ToMainMenu();
		UICamera.Tap(Play.Find("MenuMain(Clone)/Play"));
		Engine.Step();
		// The Store tap one frame after Play comes while the page is loading, so it is ignored and
		// no store opens.
		UICamera.Tap(Play.Find("MenuMain(Clone)/Store"));
		Play.Run(0.5f);
		Assert.True(sbMainController.Instance.isLoading);
		Assert.True(CameraFade.Instance.isLoading);
		Play.Run(4);
		Assert.Equal("MenuWorldSelection(Clone)", sbMainController.Instance.currentPage);
		Assert.Null(GameObject.Find("PopupStore(Clone)"));
		Input.PressKey(KeyCode.Escape);
		Play.Run(4);
		Assert.Equal("MenuMain(Clone)", sbMainController.Instance.currentPage);
	}

	[Fact]
	public void FpsLabelColoursEachInterval()
	{
		Play.Fresh();
		UILabel label = Play.Find("Camera/FPS").GetComponent<UILabel>();
		foreach (var band in new[] { Tuple.Create(5f, "5.00", Color.red), Tuple.Create(20f, "20.00", Color.yellow), Tuple.Create(60f, "60.00", Color.white) })
		{
			// The frame time is set to the inverse of the rate, so the label reads the rate with
			// two decimals. It turns red at 5, yellow at 20 and white at 60.
			Engine.frameTime = 1f / band.Item1;
			Play.Run(1);
			Assert.Equal(band.Item2, label.text);
			Assert.Equal(band.Item3, label.color);
		}
	}

	[Fact]
	public void AdsAskedAtLaunchResumeAndShop()
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured while the game runs, then restored before the log is searched
		// for each placement.
		Console.SetOut(log);
		Play.ToMainMenu();
		Engine.ApplicationPause(false);
		Play.Tap("MenuMain(Clone)/Store");
		Console.SetOut(console);
		foreach (string placement in new[] { "game_launch", "game_resume", "game_shop" })
		{
			Assert.Contains("placement " + placement, log.ToString());
		}
	}
}
