using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class BattleTests
{
	[Fact]
	public void BattleStartsWithThePlayerAndThreeBotsAtTheirSpawns()
	{
		Play.Battle(0, "currentBody", "1");
		Play.Do("frames 120");
		PlayerController[] mechs = Main.Instance.trPlayers.Select(t => t.GetComponent<PlayerController>()).ToArray();
		Assert.Equal(new[] { "Ace", "Rex", "Vex", "Zed" }, mechs.Select(m => m.mechName));
		Assert.Equal(new[] { 0, 1, 2, 3 }, mechs.Select(m => m.playerId));
		Assert.All(mechs, m => Assert.Equal(Main.Instance.spawns[m.playerId].position, m.transform.position));
		Assert.Same(mechs[0], Play.Player);
		// Body 1 is the Guard, which the shop lists at 150 health and 80 shield.
		Assert.Equal(new[] { 150, 80 }, new[] { Play.Player.health, Play.Player.armor });
		Assert.Equal("Strider(Clone)", mechs[1].currentMechLeg.name);
		Assert.False(Main.Instance.bases[0].activeSelf);
		Assert.True(Main.Instance.bases[1].activeSelf);
		Assert.Same(Play.Player.trBody, Main.Instance.smoothFollow.target);
		Assert.Contains("NAME: Ace", Play.Text("textID"));
	}

	[Fact]
	public void JoysticksSwipeAndTurnControlsMoveAndTurnThePlayer()
	{
		Play.Battle(1);
		Play.Do("frames 361", "axis Vertical 1", "frames 60", "axis Vertical 0");
		// Sixty frames of full forward input move the player about 5 units along z.
		Assert.InRange(Play.Player.transform.position.z, 4.9f, 5.1f);
		Play.Do("press btnTurnLeft", "frames 30", "release btnTurnLeft");
		// Thirty frames on the left turn button bring the heading to about 315, that is 45 degrees
		// left.
		Assert.InRange(Play.Player.trBody.eulerAngles.y, 314f, 316f);
		Play.Do("mouse 100 down", "mouse 300 move", "frames 10", "mouse 300 up");
		Assert.InRange(Play.Player.trBody.eulerAngles.y, 334f, 337f);
		Play.Do("axis Horizontal2 -1", "frames 1");
		// One frame of Horizontal2 at -1 sets the heading to 270 at once, so this axis sets a
		// heading rather than a turn rate.
		Assert.InRange(Play.Player.trBody.eulerAngles.y, 269f, 271f);
	}

	[Fact]
	public void FireButtonShootsAndAWeaponButtonSwitchesItsWeapon()
	{
		Play.Battle(1);
		PlayerController.Weapon gun = Play.Player.weapons[1];
		Play.Do("frames 361", "click btnFire", "frames 1");
		Assert.Equal(1999, gun.ammoCurrent);
		// A shot spends ammo only from the weapon that fired; slot 0 keeps its 100.
		Assert.Equal(100, Play.Player.weapons[0].ammoCurrent);
		Transform shot = GameObject.Find("Bullet Machine Gun(Clone)").transform;
		float z = shot.position.z;
		Play.Do("frames 1");
		Assert.True(shot.position.z > z);

		Play.Do("click btnGun1", "frames 1");
		Assert.False(gun.isActive);
		Assert.Equal(Color.gray, Play.Find<Image>("btnGun1").color);
		// An inactive weapon does not fire or spend ammo, even after the 20 frames have let the
		// fire timer run out.
		Play.Do("frames 20", "click btnFire");
		Assert.Equal(1999, gun.ammoCurrent);
		Play.Do("click btnGun1", "click btnFire");
		// Switching it back on lets it fire again at once: 1999 − 1 = 1998.
		Assert.Equal(1998, gun.ammoCurrent);
	}

	[Fact]
	public void NoShotDuringTheFireTimerAndAnEmptiedClipRecharges()
	{
		Play.Battle(1);
		PlayerController.Weapon gun = Play.Player.weapons[1];
		Play.Do("frames 361", "click btnFire", "click btnFire", "frames 10", "click btnFire");
		// The second click in the same frame and the one 10 frames later fall inside the fire
		// timer, so only one round is spent.
		Assert.Equal(1999, gun.ammoCurrent);
		for (int i = 0; i < 19; i++)
		{
			Play.Do("frames 13", "click btnFire");
		}
		// 1 + 19 = 20 shots, 13 frames apart, empty the clip; ammoCurrent then reads 2000 again
		// while the clip recharges.
		Assert.Equal(2000, gun.ammoCurrent);
		Play.Do("frames 13", "click btnFire", "frames 1");
		Assert.Equal(2000, gun.ammoCurrent);
		Assert.True(Play.Find<Image>("Gun1Recharge").fillAmount > 0.5f);
		Play.Do("frames 110", "click btnFire");
		Assert.Equal(1999, gun.ammoCurrent);
	}

	[Fact]
	public void PlayersShotsKillABotForScoresAndAKillAndTheBotRespawns()
	{
		Play.Battle(0, "currentWeapons0", "7", "currentWeapons1", "7", "currentWeapons2", "7");
		Play.Do("frames 120", "click btnFire", "frames 30");
		PlayerController rex = Play.Mech("Rex");
		Assert.Equal("Ace kill Rex", Play.Text("textStatusBar"));
		// A bot kill gives the player 40 scores and one kill, and the kill is also written to the
		// save.
		Assert.Equal(40, Main.Instance.gm.scores);
		Assert.Equal(1, Main.Instance.gm.kills);
		Assert.Equal(1, Play.Player.localKills);
		Assert.Equal(1, PlayerPrefs.GetInt("kills"));
		Assert.True(rex.isAlive);
		Assert.Equal(rex.healthMax, rex.health);
		Assert.Equal(Main.Instance.spawns[1].position, rex.transform.position);
	}

	[Fact]
	public void BotsKillThePlayerAndTheLosePopupShowsTheBattlesGains()
	{
		Play.Battle(0, "xp", "5", "scores", "7", "currentWeapons0", "7", "currentWeapons1", "7", "currentWeapons2", "7");
		string log = Play.Log("frames 120", "click btnFire", "axis Horizontal2 0.3", "frames 4000");
		GameManager gm = Main.Instance.gm;
		Assert.False(Play.Player.isAlive);
		Assert.True(gm.PopupLose.activeSelf);
		Assert.Equal("+" + (gm.xp - 5), Play.Text("txtXpOnCurrentBattle"));
		Assert.Equal("+" + (gm.scores - 7), Play.Text("txtScoresOnCurrentBattle"));
		Assert.Equal(gm.kills.ToString(), Play.Text("txtKills"));
		// The gains are counted from the seeded save: xp 5 + 3 = 8 and scores 7 + 40 = 47.
		Assert.Equal(new[] { "+3", "+40", "1" }, new[] { "txtXpOnCurrentBattle", "txtScoresOnCurrentBattle", "txtKills" }.Select(Play.Text));
		Assert.Equal(new[] { 8, 47 }, new[] { PlayerPrefs.GetInt("xp"), PlayerPrefs.GetInt("scores") });
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("Analytics: Lose", log);
		Assert.Contains("Ad shown", log);
		Assert.Equal(0, CrossPlatformInputManager.GetAxis("Horizontal2"));
	}

	static string KillPlayer()
	{
		// With 1 health and no armor, one shot from Rex is enough to kill.
		Play.Player.health = 1;
		Play.Player.armor = 0;
		return Play.Log(() => Play.Shoot(Play.Mech("Rex"), Play.Player));
	}

	[Fact]
	public void AdIsShownOnEveryOtherDeathOfThePlayer()
	{
		Play.Battle(0);
		Assert.Contains("Ad shown", KillPlayer());
		// The lose popup leaves timeScale at 0, so it is reset before the next battle.
		Time.timeScale = 1;
		Play.Do("load Game");
		Assert.DoesNotContain("Ad shown", KillPlayer());
		Time.timeScale = 1;
		Play.Do("load Game");
		Assert.Contains("Ad shown", KillPlayer());
	}

	[Fact]
	public void ArmorTakesDamageBeforeHealthAndTheBodyBonusDividesIt()
	{
		Play.Battle(0);
		PlayerController rex = Play.Mech("Rex");
		// Machine Gun 10 on Scout (bonus 1): 1 + 10 / (1/5 + 1) = 9.
		Play.Shoot(rex, Play.Player);
		Assert.Equal(new[] { 97, 41 }, new[] { Play.Player.health, Play.Player.armor });
		Play.Player.armor = 0;
		Play.Shoot(rex, Play.Player);
		// With armor at 0, the same 9 points come off health instead: 97 − 9 = 88.
		Assert.Equal(new[] { 88, 0 }, new[] { Play.Player.health, Play.Player.armor });
	}

	[Fact]
	public void AKillIsCountedToTheShooterFoundByName()
	{
		Play.Battle(0);
		PlayerController rex = Play.Mech("Rex"), vex = Play.Mech("Vex"), zed = Play.Mech("Zed");
		vex.health = 1;
		vex.armor = 0;
		Play.Shoot(rex, vex);
		Assert.Equal("Rex kill Vex", Play.Text("textStatusBar"));
		Assert.Equal(1, rex.localKills);
		// Kills between bots add nothing to the player's kills or scores.
		Assert.Equal(new[] { 0, 0 }, new[] { Main.Instance.gm.kills, Main.Instance.gm.scores });
		Assert.Equal(vex.healthMax, vex.health);
		KillPlayer();
		Assert.Equal("Rex kill Ace", Play.Text("textStatusBar"));
		// Rex counts both kills, Vex and Ace.
		Assert.Equal(new[] { 2, 0 }, new[] { rex.localKills, zed.localKills });
	}

	[Fact]
	public void BotsPickTargetsChaseTurnToTheNearestAndFire()
	{
		Play.Battle(0);
		Play.Do("frames 420");
		foreach (string name in new[] { "Rex", "Vex", "Zed" })
		{
			PlayerController bot = Play.Mech(name);
			Assert.NotSame(bot.transform, bot.targetTransform);
			Assert.NotEqual(Main.Instance.spawns[bot.playerId].position, bot.transform.position);
			Vector3 to = bot.targetBodyTransform.position - bot.trBody.position;
			Assert.True(Vector3.Distance(bot.trBody.forward, to / to.magnitude) < 0.05f);
		}
		// At least one bullet has an owner number above 0, the player's id.
		Assert.Contains(GameObject.FindGameObjectsWithTag("Bullet"), b => b.GetComponent<Bullet>().numMechOwner > 0);
	}

	[Fact]
	public void KeyPutsItsBotBackAtItsSpawn()
	{
		Play.Battle(0);
		Play.Do("frames 480");
		PlayerController vex = Play.Mech("Vex"), rex = Play.Mech("Rex");
		Assert.True(Vector3.Distance(Main.Instance.spawns[2].position, vex.transform.position) > 3f);
		Play.Do("key Alpha2");
		// Alpha2 acts on the mech whose playerId is 2, here Vex, and freezes only that mech for
		// about three seconds.
		Assert.True(Vector3.Distance(Main.Instance.spawns[2].position, vex.transform.position) < 0.5f);
		Assert.True(vex.freezeTimer > 2.9f);
		Assert.True(rex.freezeTimer <= 0);
	}

	[Fact]
	public void MechBelowMinus30IsRemovedAfterThreeSeconds()
	{
		Play.Battle(1);
		Play.Do("frames 361");
		PlayerController player = Play.Player;
		player.transform.position = new Vector3(0f, -40f, 0f);
		Play.Do("frames 170");
		// A destroyed mech compares equal to null, so these two checks show whether it has been
		// removed yet.
		Assert.True(player != null);
		Play.Do("frames 20");
		Assert.True(player == null);
	}
}
