/*
 * Checks the main menu end to end through the Play driver. Each test starts from a fresh save with
 * Play.Start, then issues clicks, typing, scene loads and frame advances as text commands. It then
 * reads PlayerPrefs, menu fields, printed log lines and the preview mech to confirm what was saved
 * and shown. Level progress is kept as star counts, where -1 marks a locked level. Several tests
 * write save keys directly and then run "load Menu" so the menu rereads them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void FirstRunSeedsTheSaveAndBuildsTheMenu()
	{
		Play.Start();
		Assert.Equal(0, PlayerPrefs.GetInt("scores"));
		// Weapon ownership keys are "bMechWeapons" plus slot index plus weapon index. Slot 0 owns
		// weapons 0 and 8, and slots 1 and 2 own weapon 8, which the current-weapon images show as
		// None.
		Assert.All(new[] { "bMechWeapons00", "bMechWeapons08", "bMechWeapons18", "bMechWeapons28" }, k => Assert.Equal(1, PlayerPrefs.GetInt(k)));
		// Level 1 starts with 0 stars and levels 2 to 6 at -1, so only the first level button
		// accepts clicks.
		Assert.Equal(new[] { 0, -1, -1, -1, -1, -1 }, Enumerable.Range(1, 6).Select(i => PlayerPrefs.GetInt("levelStars" + i)));
		LevelButton last = Play.Menu.LevelButtons[5];
		Assert.Equal("btnLevel6", last.name);
		Assert.Equal("6", last.TextLevelNumber.text);
		Assert.False(last.GetComponent<Button>().interactable);
		Assert.True(Play.Menu.LevelButtons[0].GetComponent<Button>().interactable);
		Assert.True(Play.Menu.CameraAudioListener.enabled);
		Assert.Equal(new[] { "Machine Gun", "None", "None" }, Play.Menu.imgCurrentWeapons.Select(i => i.sprite.name));
		// Scout is the body shown at start, and the preview builds its parts as clones under the
		// menu's mech place.
		Assert.Equal("Scout", Play.Text("textBodyName"));
		// Slot 1 is mounted right, between the left and top slots.
		Assert.Equal(new[] { "Walker(Clone)", "Scout(Clone)", "None(Clone)", "Machine Gun(Clone)", "None(Clone)" }, Play.Preview().Where(p => p.EndsWith("(Clone)")));
	}

	[Fact]
	public void ReturningSaveOpensTheLevelAfterEachClearedOneAndKeepsTheSoundOff()
	{
		Play.Start();
		PlayerPrefs.SetInt("levelStars1", 3);
		PlayerPrefs.SetInt("levelStars6", 2);
		// A saved sound value of 0 is read on load, so the listener stays off.
		PlayerPrefs.SetInt("sound", 0);
		Play.Do("load Menu");
		// Level 1 was cleared with 3 stars, so on reload level 2 goes from -1 to 0 and opens.
		// Level 6 keeps its 2, and no key is made for a seventh level.
		Assert.Equal(new[] { 3, 0, -1, -1, -1, 2 }, Enumerable.Range(1, 6).Select(i => PlayerPrefs.GetInt("levelStars" + i)));
		Assert.False(PlayerPrefs.HasKey("levelStars7"));
		Assert.Equal(3, Play.Menu.LevelButtons[0].Stars.Count(s => s.activeSelf));
		Assert.False(Play.Menu.LevelButtons[0].Lock.activeSelf);
		Assert.True(Play.Menu.LevelButtons[1].GetComponent<Button>().interactable);
		Assert.False(Play.Menu.CameraAudioListener.enabled);
	}

	[Fact]
	public void StartOpensTheLevelPopupOrLoadsTheOnlyLevel()
	{
		Play.Start("click btnStart");
		Assert.True(Play.Menu.PopupLevels.activeSelf);
		Assert.False(Play.Menu.PopupMainMenu.activeSelf);

		Play.Start();
		// With LevelMax cut to 1 the menu reloads from the save, so Start has one level to choose
		// and loads it directly instead of opening the popup.
		Play.Menu.LevelMax = 1;
		Play.Menu.PlayerPrefsLoad();
		// Time is frozen first so the check below proves the click restores timeScale to 1.
		Time.timeScale = 0;
		Play.Do("click btnStart");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Play.Menu.TextLoading.activeSelf);
		// levelCurrent records the chosen level. GameLoadsNextFrame then checks that one frame
		// later the menu is gone and the game has a player.
		Assert.Equal(1, PlayerPrefs.GetInt("levelCurrent"));
		Play.GameLoadsNextFrame();
	}

	[Fact]
	public void LevelButtonLoadsItsLevelButNotWhenLocked()
	{
		Play.Start("click btnStart");
		// Level 2 is still locked, so the click prints "no button" and no level is chosen.
		Assert.Contains("no button", Play.Log("click btnLevel2"));
		Assert.Equal(0, PlayerPrefs.GetInt("levelCurrent"));

		// One star on level 1 is enough to unlock level 2 once the menu reloads.
		PlayerPrefs.SetInt("levelStars1", 1);
		Play.Do("load Menu", "click btnStart", "click btnLevel2");
		Assert.Equal(2, PlayerPrefs.GetInt("levelCurrent"));
		Assert.True(Play.Shown("TextLoadingLevel"));
		Play.GameLoadsNextFrame();
	}

	[Fact]
	public void SoundButtonSwitchesTheListenerOffAndOn()
	{
		Play.Start("click btnSound");
		Assert.False(Play.Menu.CameraAudioListener.enabled);
		Assert.Equal("sound off", Play.Menu.ImageSoundButton.sprite.name);
		Assert.Equal(0, PlayerPrefs.GetInt("sound"));
		Play.Do("click btnSound");
		Assert.True(Play.Menu.CameraAudioListener.enabled);
		Assert.Equal("sound on", Play.Menu.ImageSoundButton.sprite.name);
		// The off state is saved, so it survives a menu reload.
		Play.Do("click btnSound", "load Menu");
		Assert.False(Play.Menu.CameraAudioListener.enabled);
	}

	[Fact]
	public void BlankNameBecomesMechNumberAndTheNameIsKept()
	{
		// Typing only spaces counts as blank. The field becomes Mech plus four digits, and that
		// name is saved under mechname.
		Play.Start("type inputName    ");
		Assert.Matches("^Mech[0-9]{4}$", Play.Menu.inputField.text);
		Assert.Equal(Play.Menu.inputField.text, PlayerPrefs.GetString("mechname"));
		Play.Do("type inputName Ace", "load Menu");
		Assert.Equal("Ace", Play.Menu.inputField.text);
	}

	[Fact]
	public void BodyIsShownBoughtWhenScoresCoverItThenEquipped()
	{
		// Guard costs 40 and the fresh save has 0 scores, so the buy button is red and the click
		// buys nothing.
		Play.Start("click btnBody1", "click btnBuyBody");
		Assert.Equal(new[] { "Guard", "HEALTH: 150", "SHIELD: 80", "40" }, new[] { "textBodyName", "textBodyHealth", "textBodyArmor", "textBodyCost" }.Select(Play.Text));
		Assert.Equal("red", Play.Menu.imgButtonBuyBody.sprite.name);
		Assert.Equal(0, PlayerPrefs.GetInt("bMechBodies1"));

		// With 50 scores the button turns green. Buying takes 40, leaving 10, marks bMechBodies1
		// owned and hides the buy button.
		PlayerPrefs.SetInt("scores", 50);
		Play.Do("load Menu", "click btnBody1");
		Assert.Equal("green", Play.Menu.imgButtonBuyBody.sprite.name);
		Assert.Contains("Analytics: BuyBody = Guard", Play.Log("click btnBuyBody"));
		Assert.Equal(10, PlayerPrefs.GetInt("scores"));
		Assert.Equal(1, PlayerPrefs.GetInt("bMechBodies1"));
		Assert.False(Play.Shown("btnBuyBody"));
		// Clicking an owned body equips it, and one frame later the preview holds Guard in place
		// of Scout.
		Play.Do("click btnBody1", "frames 1");
		Assert.Equal(1, PlayerPrefs.GetInt("currentBody"));
		Assert.Equal("Guard", Play.Menu.imgCurrentBody.sprite.name);
		Assert.Contains("Guard(Clone)", Play.Preview());
		Assert.DoesNotContain("Scout(Clone)", Play.Preview());
	}

	[Fact]
	public void LegIsShownBoughtWhenScoresCoverItThenEquipped()
	{
		Play.Start();
		// Strider costs 40, so 50 scores drop to 10 after the buy.
		PlayerPrefs.SetInt("scores", 50);
		Play.Do("load Menu", "click btnLeg1");
		Assert.Equal(new[] { "Strider", "SPEED: 6", "ROTATION SPEED: 50", "40" }, new[] { "textLegName", "textLegSpeed", "textLegRotationSpeed", "textLegCost" }.Select(Play.Text));
		Assert.Contains("Analytics: BuyLeg = Strider", Play.Log("click btnBuyLeg"));
		Assert.Equal(10, PlayerPrefs.GetInt("scores"));
		Play.Do("click btnLeg1", "frames 1");
		Assert.Equal(1, PlayerPrefs.GetInt("currentLeg"));
		Assert.Contains("Strider(Clone)", Play.Preview());
	}

	[Fact]
	public void WeaponIsBoughtAndEquippedInItsSlotOnly()
	{
		Play.Start();
		PlayerPrefs.SetInt("scores", 100);
		// btnSlot2 selects slot index 1, so the Cannon is saved under bMechWeapons11 and
		// currentWeapons1. Buying it takes 100 down to 60 and equips it.
		Play.Do("load Menu", "click btnSlot2", "click btnWeapon1");
		Assert.Equal(new[] { "Cannon", "30", "70", "3 SEC", "1.2 PER SEC", "40" },
			new[] { "textWeaponName", "textWeaponDamage", "textWeaponRange", "textWeaponRechSpeed", "textWeaponSpeed", "textWeaponCost" }.Select(Play.Text));
		Play.Do("click btnBuyWeapon", "frames 1");
		Assert.Equal(60, PlayerPrefs.GetInt("scores"));
		Assert.Equal(1, PlayerPrefs.GetInt("bMechWeapons11"));
		Assert.Equal(1, PlayerPrefs.GetInt("currentWeapons1"));
		Assert.Equal("Cannon", Play.Menu.imgCurrentWeapons[1].sprite.name);
		Assert.Contains("Cannon(Clone)", Play.Preview());

		// Ownership is per slot: in slot index 0 the Cannon is neither owned nor equipped, and the
		// buy button shows again.
		Play.Do("click btnSlot1", "click btnWeapon1");
		Assert.Equal(0, PlayerPrefs.GetInt("bMechWeapons01"));
		Assert.Equal(0, PlayerPrefs.GetInt("currentWeapons0"));
		Assert.True(Play.Shown("btnBuyWeapon"));
	}

	[Fact]
	public void WeaponInfoShowsDashesForNoneAndRoundsShotsPerSecond()
	{
		// Weapon 8 is None, so every stat reads a dash. Weapon 2 shows its fire rate with one
		// decimal.
		Play.Start("click btnSlot2", "click btnWeapon8");
		string[] stats = { "textWeaponDamage", "textWeaponRange", "textWeaponRechSpeed", "textWeaponSpeed" };
		Assert.All(stats, t => Assert.Equal("-", Play.Text(t)));
		Play.Do("click btnWeapon2");
		Assert.Equal(new[] { "15", "80", "3 SEC", "3.3 PER SEC" }, stats.Select(Play.Text));
	}

	[Fact]
	public void BodyAndLegButtonsLockByTheEquippedLegAndBody()
	{
		Play.Start();
		// Legs 3 and 4 and body 3 are owned. The equipped leg limits which bodies can be picked,
		// and the equipped body limits which legs can.
		PlayerPrefs.SetInt("bMechLegs3", 1);
		PlayerPrefs.SetInt("bMechLegs4", 1);
		PlayerPrefs.SetInt("bMechBodies3", 1);
		// With leg 0 on, only bodies 0 and 1 accept clicks and body 3 shows its lock.
		Play.Do("load Menu", "click btnLeg0");
		Assert.Equal(new[] { true, true, false, false, false }, Play.Menu.gosButtonsBody.Select(b => b.GetComponent<Button>().interactable));
		Assert.True(Play.Shown("lockBody3"));
		// Leg 3 still refuses body 3 but leg 4 allows it. Once body 3 is on, only legs 2, 3 and 5
		// accept clicks and leg 4 shows its lock.
		Play.Do("click btnLeg3");
		Assert.Contains("no button", Play.Log("click btnBody3"));
		Play.Do("click btnLeg4", "click btnBody3");
		Assert.False(Play.Shown("lockBody3"));
		Assert.Equal(3, PlayerPrefs.GetInt("currentBody"));
		Assert.Equal(new[] { false, false, true, true, false, true }, Play.Menu.gosButtonsLegs.Select(b => b.GetComponent<Button>().interactable));
		Assert.True(Play.Shown("lockLeg4"));
	}

	[Fact]
	public void ModeIsStoredSentToAnalyticsAndOnlineSpawnsThePlayerAlone()
	{
		Play.Start();
		Assert.Contains("Analytics: Play GameMode = 1", Play.Log("click btnMode1"));
		Assert.Equal(1, PlayerPrefs.GetInt("gameMode"));
		// Two frames after loading level 1 in mode 1, the game holds only the player's mech and is
		// not in single mode.
		Play.Do("click btnStart", "click btnLevel1", "frames 2");
		Assert.Single(Main.Instance.goPlayers);
		Assert.False(Play.Player.isSingleMode);
	}

	[Fact]
	public void ShopShowsAnAdAtMostOnceInTwoMinutes()
	{
		Play.Start();
		// The first shop click shows an ad. Another after 7100 frames does not, and one 120 frames
		// later does.
		Assert.Contains("Ad shown", Play.Log("click btnBody0"));
		Assert.DoesNotContain("Ad shown", Play.Log("click btnLeg0", "frames 7100", "click btnBody0"));
		Assert.Contains("Ad shown", Play.Log("frames 120", "click btnBody0"));
		Assert.DoesNotContain("Ad shown", Play.Log("frames 7300", "click btnBody1"));
	}

	[Fact]
	public void SiteBackFromTheLevelsAndQuit()
	{
		Play.Start();
		Assert.Contains("Open URL: https://example.com/mech-arena", Play.Log("click btnSite"));
		// Back closes the level popup and shows the main menu after a frame.
		Play.Do("click btnStart", "click btnBack", "frames 1");
		Assert.True(Play.Shown("btnStart"));
		Assert.False(Play.Shown("btnLevel1"));
		Play.Do("click btnQuit");
		Assert.True(EngineHost.Quitting);
	}
}
