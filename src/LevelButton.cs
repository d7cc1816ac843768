using UnityEngine;
using UnityEngine.UI;

// A button of the level popup: its stars, its lock, and a click that starts its level.
public class LevelButton : MonoBehaviour {
	public int LevelNumber = 1;
	public Text TextLevelNumber;
	public GameObject[] Stars;
	public GameObject Lock;
	public MenuManager menuManager;

	// The listener is added in code, so clones made by Instantiate get theirs too.
	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	void OnClick()
	{
		menuManager.btnLevel(LevelNumber);
	}

	// -1 locked, 0 open, above 0 cleared with that many stars.
	public void SetStars(int n)
	{
		Lock.SetActive(n == -1);
		GetComponent<Button>().interactable = n != -1;
		for (int i = 0; i < Stars.Length; i++)
		{
			Stars[i].SetActive(i < n);
		}
	}
}
