using UnityEngine;
using UnityEngine.UI;

// The battle scene: the references that PlayerController reads, the list of mechs, and the spawn
// of the player (and of the bots in single mode) when the battle starts.
public class Main : MonoBehaviour {
	public static Main Instance;

	public GameManager gm;
	public SmoothFollow smoothFollow;
	public SimpleSwipe simpleSwipe;
	public Transform[] spawns;
	public GameObject[] bases;
	public AudioSource[] soundsWeapon;
	public Text textStatusBar, textBonusXP, textID, txtHealth, txtArmor;
	public Text txtXpOnCurrentBattle, txtScoresOnCurrentBattle, txtKills;
	public GameObject goTextBonusXP;
	public int playerId;

	public GameObject playerPrefab;
	public GameObject[] botPrefabs;

	public GameObject[] goPlayers;
	public Transform[] trPlayers;
	public PlayerController plc;

	void Awake()
	{
		Instance = this;
	}

	// "gameMode" 0: single, the player and the bots; 1: online, the player alone.
	void Start()
	{
		bool single = PlayerPrefs.GetInt("gameMode") == 0;
		Spawn(playerPrefab, single);
		if (single)
		{
			for (int i = 0; i < botPrefabs.Length; i++)
			{
				Spawn(botPrefabs[i], true);
			}
		}
	}

	// Activated one after another, so that each mech's Awake counts the ones before it.
	void Spawn(GameObject prefab, bool single)
	{
		GameObject mech = Instantiate(prefab) as GameObject;
		mech.GetComponent<PlayerController>().isSingleMode = single;
		mech.SetActive(true);
	}

	public void FindAllPlayers()
	{
		goPlayers = GameObject.FindGameObjectsWithTag("Player");
		trPlayers = new Transform[goPlayers.Length];
		for (int i = 0; i < goPlayers.Length; i++)
		{
			trPlayers[i] = goPlayers[i].transform;
			if (goPlayers[i].GetComponent<PlayerController>().isMain)
			{
				plc = goPlayers[i].GetComponent<PlayerController>();
			}
		}
	}
}
