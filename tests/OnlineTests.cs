/*
 * Checks the networked side of a battle. Each test starts a battle through Play.Battle, adds
 * remote mechs with join commands and feeds them RPCs as text commands, then reads
 * PlayerController fields and UI text. An RPC is expected to act only on the mech or view it
 * names. A copy sharing the player's view id is expected to take the player's name, id, parts,
 * stats and input.
 */
using UnityEngine;
using Xunit;

public class OnlineTests
{
	[Fact]
	public void CopyOfThePlayersMechTakesItsNameIdStatsInputAndParts()
	{
		// The saved body 2 and weapon 1 in slot index 2 should appear on the copy as a Knight body
		// and a Cannon.
		Play.Battle(1, "currentBody", "2", "currentWeapons2", "1");
		PlayerController player = Play.Player;
		// A second prefab becomes a non-main copy with a wrong id but the player's view id, so its
		// values must come from the player's mech.
		GameObject g = (GameObject)Object.Instantiate(Scenes.PlayerPrefab);
		PlayerController copy = g.GetComponent<PlayerController>();
		copy.isMain = false;
		copy.playerId = 3;
		copy.photonView.viewID = player.photonView.viewID;
		g.SetActive(true);
		// After 400 frames, holding Vertical for a frame should reach the copy as v of 1.
		Play.Do("frames 400", "axis Vertical 1", "frames 1");
		Assert.Equal("Ace", copy.mechName);
		Assert.Equal(player.playerId, copy.playerId);
		Assert.Equal("Knight(Clone)", copy.currentMechBody.name);
		Assert.Equal("Cannon", copy.weapons[2].weaponName);
		Assert.Equal(new[] { 200, player.health, player.armor }, new[] { copy.healthMax, copy.health, copy.armor });
		Assert.Equal(1, copy.v);
	}

	[Fact]
	public void RpcsReachOnlyTheMechOrViewTheyName()
	{
		Play.Battle(1);
		Play.Do("join Bob", "join Cid", "frames 400", "rpc Bob SendName Bob 0", "rpc Cid SendName Cid 0");
		PlayerController bob = Play.Mech("Bob"), cid = Play.Mech("Cid");
		// A stats RPC naming Cid's view leaves Bob at full health, while one naming Bob's own view
		// damages him.
		Play.Do("rpc Bob SendStatsByNum 20 " + cid.photonView.viewID + " Ace");
		Assert.Equal(bob.healthMax, bob.health);
		Play.Do("rpc Bob SendStatsByNum 20 " + bob.photonView.viewID + " Ace");
		Assert.True(bob.health < bob.healthMax);
		Play.Do("rpc Bob SendFire Cid true");
		Assert.False(bob.isFireBool);
		Play.Do("rpc Bob SendFire Bob true");
		Assert.True(bob.isFireBool);
		// Both SendMech calls carry an out-of-range value, 99 then -1, and Bob's body is expected
		// to stay 0.
		Play.Do("rpc Bob SendMech 1 2 3 4 99", "rpc Bob SendMech 1 2 3 -1 5");
		Assert.Equal(0, bob.m_CurrentBody);
		// A death RPC naming Cid leaves Bob alive. One naming Bob kills him, zeroes health and
		// armor, and leaves Cid alive.
		Play.Do("rpc Bob SendDeath Cid false");
		Assert.True(bob.isAlive);
		Play.Do("rpc Bob SendDeath Bob false");
		Assert.False(bob.isAlive);
		Assert.Equal(new[] { 0, 0 }, new[] { bob.health, bob.armor });
		Assert.True(cid.isAlive);
	}

	[Fact]
	public void CopyKeepsTheLegsAndBodyHeadingsThatSendHVSends()
	{
		Play.Battle(1);
		Play.Do("join Bob", "frames 400", "rpc Bob SendName Bob 0", "rpc Bob SendHV 0.5 0.5 45 90", "frames 1");
		PlayerController bob = Play.Mech("Bob");
		Assert.Equal(45, bob.trLegs.rotation.eulerAngles.y, 1);
		Assert.Equal(90, bob.trBody.rotation.eulerAngles.y, 1);
	}

	[Fact]
	public void ConnectedPlayerSwitchesTheGameOutOfSingleMode()
	{
		Play.Battle(0);
		Play.Do("join Bob", "rpc Bob SendName Bob 0", "rpc Bob SendSMP 1");
		Assert.False(Play.Player.isSingleMode);
		Assert.Equal("Bob connected", Play.Text("textStatusBar"));
	}

	[Fact]
	public void PlayersShotThatDownsACopyGivesTheBonusAndCountsThePlayersKill()
	{
		Play.Battle(1);
		// Bob gets id 1 and stats of 5 health and 0 armor, so one shot from the player downs him
		// and gives 40 XP and 40 scores.
		Play.Do("join Bob", "frames 400", "rpc Bob SendPID 1", "rpc Bob SendName Bob 7", "rpc Bob SendStats 5 0");
		PlayerController bob = Play.Mech("Bob");
		Play.Shoot(Play.Player, bob);
		Assert.False(bob.isAlive);
		Assert.Equal(new[] { 40, 40 }, new[] { Main.Instance.gm.xp, Main.Instance.gm.scores });
		Assert.Equal(1, Play.Player.localKills);
		Assert.Equal(1, Main.Instance.gm.kills);
		Assert.Equal("+40 XP", Play.Text("textBonusXP"));
	}
}
