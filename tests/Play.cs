using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The tests share the engine's static state (PlayerPrefs, Main.Instance), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Drives the example host as a player does: a fresh start, then commands.
static class Play
{
	public static void Start(params string[] commands)
	{
		Program.Start();
		Do(commands);
	}

	public static void Do(params string[] commands)
	{
		foreach (string c in commands)
		{
			Program.Do(c);
		}
	}

	// What the commands print.
	public static string Log(params string[] commands)
	{
		return Log(() => Do(commands));
	}

	public static string Log(Action action)
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	public static T Find<T>(string name)
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public static string Text(string name)
	{
		return Find<Text>(name).text;
	}

	public static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	public static MenuManager Menu { get { return Scenes.Menu; } }

	// The names of the parts on the menu's preview mech.
	public static List<string> Preview()
	{
		List<string> parts = new List<string>();
		Collect(Menu.mechPlace, parts);
		return parts;
	}

	static void Collect(Transform t, List<string> parts)
	{
		foreach (Transform child in t.children)
		{
			if (!child.gameObject.destroyed)
			{
				parts.Add(child.gameObject.name);
			}
			Collect(child, parts);
		}
	}

	// A battle from the menu: mode 0 single with bots, 1 online.
	public static void Battle(int mode = 0, params string[] save)
	{
		Start();
		for (int i = 0; i + 1 < save.Length; i += 2)
		{
			PlayerPrefs.SetInt(save[i], int.Parse(save[i + 1]));
		}
		Do("load Menu", "type inputName Ace", "click btnMode" + mode, "click btnStart", "click btnLevel1", "frames 1");
	}

	public static void GameLoadsNextFrame()
	{
		Do("frames 1");
		Xunit.Assert.Null(Menu);
		Xunit.Assert.NotNull(global::Main.Instance.plc);
	}

	public static PlayerController Player { get { return global::Main.Instance.plc; } }

	public static PlayerController Mech(string name)
	{
		return global::Main.Instance.trPlayers.Select(t => t.GetComponent<PlayerController>()).First(p => p.mechName == name);
	}

	// A shot of the given owner's that arrives at the target in the next frame.
	public static void Shoot(PlayerController owner, PlayerController target)
	{
		GameObject prefab = owner.weapons.First(w => w.bullet != null).bullet;
		GameObject shot = (GameObject)UnityEngine.Object.Instantiate(prefab, target.transform.position, Quaternion.identity);
		shot.GetComponent<Bullet>().numMechOwner = owner.playerId;
		Do("frames 1");
	}
}
