// The example host: it plays Unity's part for the two scenes. It loads "Menu", then takes
// commands on standard input, one a line (see README.md), and prints the log as it comes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Program
{
	/// <summary>
	/// One frame step of 1/60 s, so "frames 60" advances the game by about one second of game time
	/// in all.
	/// </summary>
	public const float FrameTime = 1f / 60f;
	// The views that stand for other players' own clients, by player name.
	static Dictionary<string, PhotonView> clients = new Dictionary<string, PhotonView>();

	/// <summary>
	/// Start runs before any input is read. The loop ends at end of input, on a line that is "quit"
	/// after trimming, or once EngineHost.Quitting is set.
	/// </summary>
	public static void Main()
	{
		Start();
		string line;
		// Quitting is tested before ReadLine, so once it is set no further line is consumed.
		while (!EngineHost.Quitting && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Do(line);
		}
	}

	/// <summary>
	/// Engine state and the client map are cleared first, so a repeated Start keeps no views from
	/// earlier players. Install must come before LoadScene so that the sceneLoaded handler is in
	/// place to build Menu. One frame then runs on the freshly built scene.
	/// </summary>
	public static void Start()
	{
		EngineHost.Reset();
		clients.Clear();
		Scenes.Install();
		SceneManager.LoadScene("Menu", LoadSceneMode.Single);
		Frames(1);
	}

	public static void Frames(int n)
	{
		// Stops early if Quitting becomes set during the run; an n of zero or less runs no frame.
		for (int i = 0; i < n && !EngineHost.Quitting; i++)
		{
			EngineHost.Frame(FrameTime);
		}
	}

	public static void Do(string line)
	{
		// Empty entries are dropped, so repeated spaces never yield empty words. w[0] is the
		// command and the rest are its arguments.
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
		{
			return;
		}
		switch (w[0])
		{
			case "click":
				Click(w[1]);
				break;
			case "type":
				// "type" joins the remaining words with single spaces, so "type inputName Ann
				// Lee" sets "Ann Lee". onEndEdit is then invoked by hand, so its listeners run as
				// when editing ends.
				InputField field = GameObject.Find(w[1]).GetComponent<InputField>();
				field.text = string.Join(" ", w.Skip(2));
				field.onEndEdit.Invoke(field.text);
				break;
			case "axis":
				// No frame runs here. The axis keeps its value until it is set again and is read
				// on later frames.
				CrossPlatformInputManager.SetAxis(w[1], Number(w[2]));
				break;
			case "mouse":
				// The command gives the number first and the word second; EngineHost.Mouse takes
				// them in the other order.
				EngineHost.Mouse(w[2], Number(w[1]));
				Frames(1);
				break;
			case "key":
				// The key name must match a KeyCode member exactly, because Enum.Parse is called
				// without ignoring case.
				EngineHost.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
				Frames(1);
				break;
			case "press":
			case "release":
				// Holds is filled only by BuildGame and is cleared on every scene load. "press"
				// passes true and "release" passes false.
				Scenes.Holds[w[1]](w[0] == "press");
				break;
			case "frames":
				Frames(int.Parse(w[1]));
				break;
			case "load":
				SceneManager.LoadScene(w[1], LoadSceneMode.Single);
				Frames(1);
				break;
			case "join":
				Join(w[1]);
				break;
			case "rpc":
				Rpc(w[1], w[2], w.Skip(3).ToArray());
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + w[0]);
				break;
		}
	}

	static float Number(string s)
	{
		// Invariant culture, so "0.5" parses with a dot whatever the machine's locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// A click reaches a button only if it is shown and can be pressed.
	static void Click(string name)
	{
		GameObject g = GameObject.Find(name);
		Button button = g == null ? null : g.GetComponent<Button>();
		// A missing object, an object without a Button and a button that is not interactable all
		// print the same line, and no listener runs.
		if (button == null || !button.interactable)
		{
			Console.WriteLine(name + ": no button to click");
			return;
		}
		// Invoking onClick directly runs its listeners in the order they were added.
		button.onClick.Invoke();
	}

	// Another player arrives online: a copy of the player prefab with a new viewID, and a view of
	// the same id that stands for that player's own client.
	static void Join(string name)
	{
		GameObject copy = UnityEngine.Object.Instantiate(Scenes.PlayerPrefab) as GameObject;
		PlayerController p = copy.GetComponent<PlayerController>();
		// The flags are set while the copy is still inactive, before SetActive(true) runs its
		// scripts.
		p.isMain = false;
		p.isSingleMode = false;
		copy.SetActive(true);
		// viewID is overwritten right after AddComponent, so whatever id this view takes for
		// itself is replaced by the copy's. With equal ids, PhotonView.RPC from this view reaches
		// the copy.
		PhotonView client = new GameObject(name + " client").AddComponent<PhotonView>();
		client.viewID = p.photonView.viewID;
		// Joining the same name again points the entry at the newer client view.
		clients[name] = client;
		Console.WriteLine(name + " joined with view " + client.viewID);
	}

	// That player's client sends an RPC; the arguments are read by the method's parameter types.
	static void Rpc(string name, string method, string[] args)
	{
		// Looks the method up on PlayerController, public or not. Its parameter list decides how
		// each argument word is converted.
		ParameterInfo[] parameters = typeof(PlayerController).GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetParameters();
		object[] values = new object[parameters.Length];
		for (int i = 0; i < values.Length; i++)
		{
			Type t = parameters[i].ParameterType;
			if (t == typeof(Vector3))
			{
				// A Vector3 is written as "x,y,z" with no spaces, since spaces separate words;
				// "1,0,2.5" gives (1, 0, 2.5).
				float[] xyz = args[i].Split(',').Select(Number).ToArray();
				values[i] = new Vector3(xyz[0], xyz[1], xyz[2]);
			}
			else
			{
				// Other types go through Convert.ChangeType: "3" becomes int 3 for an int
				// parameter, and "true" becomes a bool.
				values[i] = Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
			}
		}
		// Sent from that player's client view to Others, so the method runs on the copy made by
		// Join and not on the client view itself.
		clients[name].RPC(method, PhotonTargets.Others, values);
	}

	// An object on its way out at the end of this frame is no longer shown.
	static bool Shown(GameObject g)
	{
		// Walks from the object up through every parent. If any of them is queued for destruction,
		// the object counts as hidden even while it is still active.
		for (Transform t = g.transform; t != null; t = t.parent)
		{
			if (EngineHost.destroyQueue.Contains(t.gameObject))
			{
				return false;
			}
		}
		return g.activeInHierarchy;
	}

	static void Show()
	{
		// ToArray takes a snapshot, so the listing is unaffected by changes to the object list
		// during the loop.
		foreach (GameObject g in EngineHost.objects.ToArray())
		{
			if (!Shown(g))
			{
				continue;
			}
			Text text = g.GetComponent<Text>();
			Image image = g.GetComponent<Image>();
			Button button = g.GetComponent<Button>();
			InputField field = g.GetComponent<InputField>();
			// A Text takes precedence over an InputField on the same object.
			if (text != null || field != null)
			{
				Console.WriteLine(g.name + ": " + (text != null ? text.text : field.text));
			}
			else if (button != null)
			{
				// A button prints its name in brackets, " locked" when it is not interactable,
				// then its sprite name and colour.
				Console.WriteLine("[" + g.name + "]" + (button.interactable ? "" : " locked") + " " + (image.sprite == null ? "" : image.sprite.name) + " " + image.color);
			}
			else if (image != null)
			{
				// The fill is printed only below 1, with two decimals: a fill of 0.5 prints " fill
				// 0.50".
				Console.WriteLine(g.name + ": image " + (image.sprite == null ? "" : image.sprite.name) + (image.fillAmount < 1f ? " fill " + image.fillAmount.ToString("F2", CultureInfo.InvariantCulture) : ""));
			}
			PlayerController p = g.GetComponent<PlayerController>();
			if (p != null)
			{
				// Heading is the body's yaw rounded to whole degrees: 89.6 prints "90".
				Console.WriteLine("mech " + p.mechName + ": id " + p.playerId + " at " + p.transform.position + " heading " + p.trBody.eulerAngles.y.ToString("F0", CultureInfo.InvariantCulture)
					+ " health " + p.health + "/" + p.healthMax + " armor " + p.armor + "/" + p.armorMax + (p.isAlive ? " alive" : " dead")
					+ " weapons " + string.Join(", ", p.weapons.Select(w => w.weaponName + " " + w.ammoCurrent)));
			}
			// Part objects are listed only while Scenes.Menu is set, which is only after the Menu
			// scene was built.
			if (Scenes.Menu != null && (g.GetComponent<MechLeg>() != null || g.GetComponent<MechBody>() != null || g.GetComponent<MechWeapon>() != null))
			{
				Console.WriteLine("part " + g.name);
			}
		}
		MenuManager m = Scenes.Menu;
		if (m != null)
		{
			Console.WriteLine("menu: scores " + m.scores + " xp " + m.xp + " kills " + m.kills);
			// Each level prints "open" with its count of active stars, or "locked": for example "1
			// open 2 stars".
			Console.WriteLine("levels: " + string.Join(", ", m.LevelButtons.Select(b => b.LevelNumber + (b.GetComponent<Button>().interactable ? " open " + b.Stars.Count(s => s.activeSelf) + " stars" : " locked"))));
		}
		else if (global::Main.Instance != null)
		{
			global::Main main = global::Main.Instance;
			// The followed mech is the one whose trBody is the camera's current target.
			PlayerController followed = main.trPlayers.Select(t => t.GetComponent<PlayerController>()).FirstOrDefault(p => p != null && p.trBody == main.smoothFollow.target);
			// Lists the indexes of the bases whose own object is active.
			Console.WriteLine("camera follows " + (followed == null ? "nothing" : followed.mechName) + "; bases shown: " + string.Join(", ", Enumerable.Range(0, main.bases.Length).Where(i => main.bases[i].activeSelf)));
			foreach (GameObject shot in GameObject.FindGameObjectsWithTag("Bullet"))
			{
				Console.WriteLine("bullet of id " + shot.GetComponent<Bullet>().numMechOwner + " at " + shot.transform.position);
			}
			// "(stopped)" appears while timeScale is 0, which GameManager.Lose sets.
			Console.WriteLine("battle: scores " + main.gm.scores + " xp " + main.gm.xp + " kills " + main.gm.kills + (Time.timeScale == 0f ? " (stopped)" : ""));
		}
	}
}
