/*
 * Covers what happens outside a race: the defaults of a first start, and reloading a save in a
 * second Scene.Start. It also covers the flag format of SaveBool and LoadBool, the language of the
 * texts, the arrow-key shortcuts and the sound and music switches. Each test begins from
 * Play.NewGame, which clears PlayerPrefs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartWritesTheDefaultsAndOpensTheMenu()
	{
		CommonScript common = Play.NewGame();
		// A fresh save owns only car 0, has no cash and gives every car paint47, which is the only
		// paint marked owned.
		Assert.True(common.carItem[0].owned);
		Assert.False(common.carItem[1].owned);
		Assert.Equal(0, common.cash);
		Assert.All(common.carItem, car => Assert.Equal("paint47", car.color));
		Assert.True(common.LoadBool("paint47"));
		Assert.False(common.LoadBool("paint46"));
		Assert.Equal(1, PlayerPrefs.GetInt("carItem[0].owned"));
		Assert.True(common.menuObj.activeInHierarchy);
		Assert.NotNull(common.menuScript);
	}

	[Fact]
	public void SecondStartLoadsTheFirstOnesSave()
	{
		CommonScript common = Play.NewGame();
		common.cash = 4321;
		common.carSelected = 3;
		common.careerProgress = 7;
		common.sounds = false;
		CarItem car = common.carItem[3];
		car.owned = true;
		car.color = "paint05";
		car.engineUpgrade = 4;
		car.engineUpgradeEquipped = 2;
		car.nitroUpgradeEquipped = 1;
		car.record2 = 21.5f;
		common.SaveGame();

		// Calling Scene.Start again without clearing PlayerPrefs builds a new CommonScript from
		// the values SaveGame just stored.
		CommonScript again = Scene.Start();
		Assert.NotSame(common, again);
		Assert.Equal(4321, again.cash);
		Assert.Equal(3, again.carSelected);
		Assert.Equal(7, again.careerProgress);
		Assert.False(again.sounds);
		// Music was never switched off, so it loads as on.
		Assert.True(again.music);
		CarItem loaded = again.carItem[3];
		Assert.True(loaded.owned);
		Assert.Equal("paint05", loaded.color);
		Assert.Equal(4, loaded.engineUpgrade);
		Assert.Equal(2, loaded.engineUpgradeEquipped);
		Assert.Equal(1, loaded.nitroUpgradeEquipped);
		Assert.Equal(21.5f, loaded.record2);
		// A record never set loads as -1, here for car 4.
		Assert.Equal(-1, again.carItem[4].record1);
	}

	[Fact]
	public void SaveBoolTellsAMissingKeyFromASavedFalse()
	{
		CommonScript common = Play.NewGame();
		// SaveBool stores false as -1, so the saved flag differs from a missing key, which reads
		// as 0. LoadBool gives false for both and true only after a true is saved.
		common.SaveBool("flag", false);
		Assert.Equal(-1, PlayerPrefs.GetInt("flag"));
		Assert.Equal(0, PlayerPrefs.GetInt("missing"));
		Assert.False(common.LoadBool("flag"));
		Assert.False(common.LoadBool("missing"));
		common.SaveBool("flag", true);
		Assert.True(common.LoadBool("flag"));
	}

	[Theory]
	[InlineData("de-DE", "LOS", "Gewonnen")]
	[InlineData("ja-JP", "GO", "You win")]
	public void TextsFollowTheSystemLanguageAndFallBackToEnglish(string culture, string countdown, string win)
	{
		CultureInfo before = CultureInfo.CurrentCulture;
		// Switches the current culture for this test and restores it in finally, so later tests
		// keep their language. German gives LOS and Gewonnen, Japanese falls back to English, and
		// an unknown key gives an empty string.
		CultureInfo.CurrentCulture = new CultureInfo(culture);
		try {
			Game game = Play.Race(Play.NewGame());
			Play.Launch(game, false);
			Assert.Equal(countdown, game.textCountdown.text);
			Assert.Equal(win, LocalizationManager.i.GetText("YOU_WIN"));
			Assert.Equal("", LocalizationManager.i.GetText("NO_SUCH_TEXT"));
		} finally {
			CultureInfo.CurrentCulture = before;
		}
	}

	[Fact]
	public void ArrowKeysChangeProgressAndCash()
	{
		CommonScript common = Play.NewGame();
		// Each up arrow raises careerProgress by one and the down arrow lowers it. The left arrow
		// adds 1000 cash to the empty account.
		Play.Key(KeyCode.UpArrow);
		Play.Key(KeyCode.UpArrow);
		Assert.Equal(2, common.careerProgress);
		Play.Key(KeyCode.DownArrow);
		Assert.Equal(1, common.careerProgress);
		Play.Key(KeyCode.LeftArrow);
		Assert.Equal(1000, common.cash);
	}

	[Fact]
	public void SoundsAndMusicFollowTheirFlags()
	{
		CommonScript common = Play.NewGame();
		// Captures standard output around the two playSound calls. The test expects the clip name
		// to appear only while sounds are on.
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try {
			common.playSound(common.clipWin, 1f);
			common.sounds = false;
			common.playSound(common.clipLost, 1f);
		} finally {
			Console.SetOut(console);
		}
		Assert.Contains("clipWin", output.ToString());
		Assert.DoesNotContain("clipLost", output.ToString());

		// playMusic starts the first audio source with the clip only while music is on.
		common.music = false;
		common.playMusic(common.clipStartGame);
		Assert.False(common.audioSource[0].isPlaying);
		common.music = true;
		common.playMusic(common.clipStartGame);
		Assert.True(common.audioSource[0].isPlaying);
		Assert.Same(common.clipStartGame, common.audioSource[0].clip);

		common.sounds = true;
		Game game = Play.Race(common);
		Play.Frames(1);
		AudioSource[] loops = game.car1.GetComponents<AudioSource>();
		// One frame into the race the player's car has four looping audio sources playing: two
		// engine, one skid and one limiter. The first has a volume above zero.
		Assert.Equal(new[] { "clipEngine1", "clipEngine1", "clipSkid", "clipLimitter1" }, loops.Select(a => a.clip.name));
		Assert.All(loops, a => Assert.True(a.loop && a.isPlaying));
		Assert.True(loops[0].volume > 0);
	}
}
