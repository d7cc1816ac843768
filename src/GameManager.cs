using UnityEngine;

// The battle's scores, xp and kills, and the lose popup.
public class GameManager : MonoBehaviour {
	public int scores, xp, kills;
	public int scoresOnStart, xpOnStart;
	public GameObject PopupLose;

	void Awake()
	{
		scores = PlayerPrefs.GetInt("scores");
		xp = PlayerPrefs.GetInt("xp");
		scoresOnStart = scores;
		xpOnStart = xp;
	}

	// Shows the popup, saves what the battle gained and stops the game; btnStart resumes time.
	public void Lose()
	{
		PopupLose.SetActive(true);
		PlayerPrefs.SetInt("scores", scores);
		PlayerPrefs.SetInt("xp", xp);
		Time.timeScale = 0;
	}
}
