/*
 * Tests the scripts mostly end to end: Run starts the built example as a child process, types
 * commands on its standard input and splits its output into one piece per show, which the tests
 * then search with regular expressions. Each run gets its own temporary working directory unless a
 * test passes one in, so PlayerPrefs.txt carries over only between runs given the same directory.
 * Two tests work in process instead, calling rotate directly or start.Build and start.Run. Those
 * two share the scripts' static state with whatever runs after them in the same process.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The scripts keep static state: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class tests {
	// Dismisses the hint, then a click shows the GUI fully (1024x768).
	const string Shown = "click 400 450\nclick 500 300\nwait 2\n";

	// Runs the start as the README does, on typed input; gives the output of each show.
	static string[] Run(string input, string dir = null, string lang = "en_US.UTF-8") {
		// Without dir, a fresh temporary directory keeps PlayerPrefs.txt from leaking between
		// tests.
		var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll")) {
			RedirectStandardInput = true, RedirectStandardOutput = true,
			WorkingDirectory = dir ?? Directory.CreateTempSubdirectory().FullName };
		// LC_ALL sets the child's culture, which is where Application.systemLanguage comes from.
		info.Environment["LC_ALL"] = lang;
		var p = Process.Start(info);
		p.StandardInput.Write(input);
		// Closing standard input ends start.Run's loop, which then sends OnApplicationQuit and
		// saves the prefs.
		p.StandardInput.Close();
		var output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		// The lookbehind keeps each picker line, so s[i] is all the output up to and including the
		// i-th show.
		return Regex.Split(output, @"(?<=picker \w+\n)");
	}

	/// <summary>
	/// Gives an empty string when the pattern does not match.
	/// </summary>
	static string Get(string show, string pattern) => Regex.Match(show, pattern).Groups[1].Value;
	/// <summary>
	/// The "u" format writes date and time as two fields separated by a space.
	/// </summary>
	static DateTime Now(string show) => DateTime.ParseExact(Get(show, @"now (\S+ \S+)"), "u", CultureInfo.InvariantCulture);

	[Fact]
	public void RotateTurnsByDateAndBySpeedInSimpleMode() {
		var earth = new GameObject("earth").AddComponent<rotate>();
		earth.speed = 1;
		earth.Start();
		slider.now = rotate.initial.AddDays(365.25 / 4);
		earth.Update();
		Assert.Equal(270, earth.transform.eulerAngles.y, 2);
		var moon = new GameObject("moon").AddComponent<rotate>();
		moon.simple = true;
		moon.speed = 2;
		slider.off = 3;
		slider.daysPerSecond = 4;
		Time.deltaTime = 0.5f;
		moon.Update();
		Assert.Equal(350, moon.transform.eulerAngles.y, 3);
	}

	[Fact]
	public void SliderSetsDaysPerSecondAndTheClockFollows() {
		var s = Run(Shown + "show\nclick 535 737\nshow\nwait 1\nshow");
		Assert.Contains("\"1 day/second\"", s[0]);
		Assert.Contains("\"99.96 days/second\"", s[1]);
		// Thirty frames at 99.96 days per second should move the clock about 99.96 days.
		Assert.Equal(99.96, (Now(s[2]) - Now(s[1])).TotalDays, 1);
	}

	[Fact]
	public void SpeedCapsAt365AndTheClockStopsInYear9999() {
		// 8000 seconds at 365 days per second is about 2,920,000 days, roughly 7994 years. That
		// runs past year 9999, so the clock has to stop there.
		var s = Run(Shown + "click 1013.9 737\nshow\nwait 8000\nshow");
		Assert.Contains("\"365 days/second\"", s[0]);
		Assert.StartsWith("9999-12-3", Get(s[1], @"now (\S+)"));
	}

	[Fact]
	public void DatePickerOpensAtTheShownDateAndOkJumpsThere() {
		// On a 1024x768 screen the picker window sits at 367,269. The + buttons then cover y 279
		// to 321, with month at x 377, day at 472 and year at 567. OK covers 377..502 by 439..481.
		// Later, 600 390 hits year minus and 550 450 hits Cancel, so the third show keeps the
		// second date.
		var s = Run(Shown + "click 900 30\nshow\nclick 400 290\nclick 500 290\nclick 600 290\nclick 400 450\nwait 0.1\nshow\nclick 900 30\nclick 600 390\nclick 550 450\nwait 0.1\nshow");
		Assert.Contains("picker True", s[0]);
		// The picker's label must show the same text as the date button at 859,10.
		Assert.Contains($"Label \"{Get(s[0], "Button \"(\\S+)\" at 859,10")}\" at 377,329", s[0]);
		Assert.Equal(Now(s[0]).AddMonths(1).AddDays(1).AddYears(1), Now(s[1]));
		Assert.Contains("speed 0 ", s[1]);
		Assert.Equal(Now(s[1]), Now(s[2]));
	}

	[Fact]
	public void TodayJumpsToTodayAndIsDisabledThere() {
		var s = Run(Shown + "click 1013.9 737\nwait 1\nclick 900 78\nwait 0.1\nshow\nclick 20 737\nclick 900 78\nwait 0.1\nshow");
		Assert.Equal(DateTime.UtcNow.Date, Now(s[0]).Date);
		Assert.Contains("speed 0 ", s[0]);
		Assert.DoesNotContain("second\"", s[0]);
		Assert.DoesNotContain("speed 0 ", s[1]);
	}

	[Fact]
	public void FocusButtonFocusesTheWholeSystem() {
		// setIndex 3 focuses earth, and the button at 993,78 returns the focus to all.
		var s = Run(Shown + "send setIndex 3\nshow\nclick 993 78\nshow");
		Assert.Contains("focus earth ", s[0]);
		Assert.Contains("focus all ", s[1]);
	}

	[Fact]
	public void SettingsPanelTogglesTheEffects() {
		var s = Run(Shown + "click 31 78\nclick 95 117\nclick 95 153\nclick 95 189\nclick 95 225\nclick 95 261\nclick 95 297\nwait 1\nshow");
		Assert.Contains("\"High quality True\"", s[0]);
		Assert.Contains("quality 3 ", s[0]);
		Assert.True(float.Parse(Get(s[0], @"volume (\S+)"), CultureInfo.InvariantCulture) < 0.7f);
		Assert.Contains("asteroids True flare False trails True mechanism False", s[0]);
		s = Run("screen 480 320\nclick 240 220\nclick 300 300\nwait 2\nclick 31 78\nwait 0.1\nshow");
		Assert.Contains("Show mechanism", s[0]);
		Assert.DoesNotContain("lens flare", s[0]);
	}

	[Fact]
	public void SettingsAreKeptForTheNextRun() {
		var dir = Directory.CreateTempSubdirectory().FullName;
		// Both runs share dir, so the second run reads the PlayerPrefs.txt that the first one
		// saved on quit.
		var s = Run("wait 0.1\nshow\n" + Shown + "click 31 78\nclick 95 225\nquit", dir);
		Assert.Contains("quality 0 volume 1\nasteroids False flare True trails False mechanism True", s[0]);
		s = Run("wait 0.1\nshow", dir);
		Assert.Contains("quality 0 volume 1\nasteroids False flare True trails True mechanism True", s[0]);
	}

	[Fact]
	public void HintIsDismissedForGood() {
		var dir = Directory.CreateTempSubdirectory().FullName;
		var s = Run("wait 0.1\nshow\nclick 644 308\nwait 0.1\nshow", dir);
		Assert.Contains("Double-tap", s[0]);
		Assert.DoesNotContain("Double-tap", s[1]);
		Assert.DoesNotContain("Double-tap", Run("wait 0.1\nshow", dir)[0]);
	}

	[Fact]
	public void GuiFadesInOnInputAndOutWhenIdleSwallowingClicksMidFade() {
		var s = Run("click 400 450\nshow\nclick 500 300\nwait 1\nshow\nwait 10\nshow\nclick 500 300\nwait 2\nsend fadeOut\nwait 3\nshow\nclick 31 78\nsend fadeIn\nwait 1\nshow");
		Assert.Contains("alpha 0 ", s[0]);
		Assert.Equal(0.5, double.Parse(Get(s[1], @"alpha (\S+)"), CultureInfo.InvariantCulture), 1);
		Assert.Contains("alpha 0 ", s[2]);
		Assert.Equal(0.5, double.Parse(Get(s[3], @"alpha (\S+)"), CultureInfo.InvariantCulture), 1);
		Assert.Contains("alpha 1 ", s[4]);
		Assert.DoesNotContain("Show trails", s[4]);
	}

	[Fact]
	public void EscapeQuitsAndSaves() {
		var dir = Directory.CreateTempSubdirectory().FullName;
		// Escape ends the loop before show, so no state line is printed. The prefs are still
		// saved.
		Assert.DoesNotContain("now ", Run(Shown + "key Escape\nshow", dir)[0]);
		Assert.Contains("first=0", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt")));
	}

	[Fact]
	public void HiddenFadesOutAndIgnoresEscapeAndTheFocusButton() {
		// This test runs in process, so the fresh working directory keeps prefs from earlier runs
		// out.
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		start.Build();
		start.Run(new StringReader(Shown));
		Assert.Equal(1, slider.alpha);
		slider.hidden = true;
		// Build is not repeated: this second Run keeps the scene and static state from the first.
		start.Run(new StringReader("key Escape\nwait 2.1\nsend setIndex 3\nclick 993 78"));
		slider.hidden = false;
		Assert.False(Application.quitRequested);
		Assert.Equal(0, slider.alpha);
		Assert.Equal(3, ((zCombo)start.gui.GetComponent("zCombo")).index);
	}

	[Fact]
	public void LargeScreensDoubleEverySize() {
		var s = Run("screen 1920 1080\nwait 0.1\nshow");
		Assert.Contains("\"OK\" at 685,640 550x84", s[0]);
		Assert.Contains("at 1590,20 310x84", s[0]);
	}

	[Fact]
	public void GermanSystemGivesGermanStrings() {
		// The German locale reaches the scripts through Application.systemLanguage.
		var s = Run("wait 0.1\nshow\n" + Shown + "show\nclick 535 737\nshow", lang: "de_DE.UTF-8");
		Assert.Contains("Doppel-Tippen", s[0]);
		Assert.Contains("\"1 Tag/Sekunde\"", s[1]);
		Assert.Contains("\"Heute\"", s[1]);
		Assert.Contains("\"99.96 Tage/Sekunde\"", s[2]);
	}
}
