/*
 * Drives a mech-game main menu scene: level selection, the sound toggle, the player's mech name,
 * and a shop where mech legs, bodies and three weapon slots are bought and equipped. Awake runs
 * PlayerPrefsLoad, then ShopLoad, then LoadName, and that order matters because the first-run
 * defaults written by PlayerPrefsLoad are read back by ShopLoad. Ownership flags, the score
 * balance and the equipped parts live in PlayerPrefs and are mirrored in the public fields. Every
 * shop action changes those fields, writes them back, then calls the matching
 * Update*View/Update*Info methods and UpdateMechView, which rebuilds the 3D preview.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;


	/// <summary>
	/// All state is kept in public fields set in the inspector or filled by ShopLoad, so most
	/// methods assume ShopLoad has already run.
	/// </summary>
	public class MenuManager : MonoBehaviour {
		[Header ("GUI")]
		public GameObject PopupMainMenu; 						// Окно (попап) главного меню
		public GameObject PopupLevels; 							// Окно (попап) выбора уровня
		public GameObject PopupOptions; 						// Окно (попап) настроек

		public GameObject TextLoading; 							// Текст "Загружается" при старте игры
		public GameObject TextLoadingLevel; 					// Текст "Загружается уровень" при старте уровня

		[Header ("Кнопка Звук Вкл/Выкл")]
		public UnityEngine.UI.Image ImageSoundButton; 			// Изображение на кнопке "Звук Вкл/Выкл"
		public Sprite SoundEnabled; 							// Спрайт кнопки "Звук Вкл"
		public Sprite SoundDisabled; 							// Спрайт кнопки "Звук Выкл"

		[Header ("Кнопки выбора уровня")]
		public GameObject PanelLevels; 							// Панель выбора уровней (находится в Попапе)
		/// <summary>
		/// PlayerPrefsLoad uses this template as LevelButtons[0] and clones it for levels 2 through
		/// LevelMax.
		/// </summary>
		public GameObject LevelButton; 							// Кнопка одного уровня (должна лежать в сцене и быть неактивной, т.е. отключенной. Это образец для создания остальных кнопок
		public LevelButton[] LevelButtons; 						// Массив кнопок уровней

		[Header ("Главная камера")]
		public Camera CameraMain; 								// Главная камера в интерфейсе
		public AudioListener CameraAudioListener; 				// AudioListener в главной камере

		[Header ("Shop")]
		[Header ("Звуки")]
		public int scores;

		/// <summary>
		/// These fields and scores mirror the PlayerPrefs keys "scores", "xp" and "kills".
		/// PlayerPrefsLoad sets them, and a purchase updates scores and the saved key together.
		/// </summary>
		public int xp, kills;
		/// <summary>
		/// These are the prefab catalogues. An index into one of them is also the index used in the
		/// matching classMech* array, the ownership array, the shop button image array and the
		/// PlayerPrefs key suffix.
		/// </summary>
		public GameObject[] mechLegs, mechBodies, mechWeapons;
		/// <summary>
		/// currentLeg and currentBody are the equipped part indices. currentWeaponsSlot is 1, 2 or
		/// 3, and slot s uses currentWeapons[s-1] and ownership array bMechWeapons{s-1}.
		/// </summary>
		public int currentLeg, currentBody,currentWeaponsSlot;
		/// <summary>
		/// currentWeapons holds one weapon index per slot. It may point at a weapon that is only
		/// selected and not yet owned. The equipped value is the one saved under
		/// "currentWeapons0".."currentWeapons2".
		/// </summary>
		public int[] currentWeapons;
		/// <summary>
		/// selectedLeg and selectedBody are what the info panel shows. They can differ from the
		/// current ones when the player clicks a part they do not own.
		/// </summary>
		public int selectedLeg, selectedBody;
		public int[] selectedWeapons;
		/// <summary>
		/// These are the live preview instances. UpdateMechView destroys them and instantiates them
		/// again.
		/// </summary>
		public GameObject currentMechLeg, currentMechBody;
		public GameObject[] currentMechWeapons;
		/// <summary>
		/// Ownership flags, 0 for not owned and 1 for owned. Weapons have a separate array per
		/// slot, so owning a weapon in one slot does not unlock it in another.
		/// </summary>
		public int[] bMechLegs, bMechBodies, bMechWeapons0,bMechWeapons1,bMechWeapons2;
		public Transform mechPlace;
		public Transform trBodyPlace;
		/// <summary>
		/// UpdateMechView refills these three weapon mount points from the current body instance
		/// each time it rebuilds the preview.
		/// </summary>
		public Transform[] trWeaponPlaces;
		public UnityEngine.UI.Image imgCurrentBody, imgCurrentLeg;
		public UnityEngine.UI.Image[] imgCurrentWeapons;

		public UnityEngine.UI.Image[] buttonsShopBodyImage;
		public UnityEngine.UI.Image [] buttonsShopLegsImage;
		public UnityEngine.UI.Image[] buttonsShopWeaponsImage;
		public MechBody[]  classMechBodies;
		public MechLeg[] classMechLegs;
		public MechWeapon[] classMechWeapons;
		[Header ("INFO")]
		public Sprite spriteGreen, spriteRed;
		public Image imgButtonBuyBody, imgButtonBuyLeg, imgButtonBuyWeapon;

		public Text textBodyName, textLegName, textWeaponName,

		textBodyHealth, textBodyArmor, textBodyCost,
		textLegSpeed, textLegRotationSpeed, textLegCost,
		textWeaponDamage, textWeaponRange,textWeaponSpeed,
		textWeaponRechSpeed, textWeaponCost;
		float ftimer;
		/// <summary>
		/// Cooldown in seconds before ShowAdsInMag may fire again. Update counts it down to exactly
		/// 0.
		/// </summary>
		public float timerAds;
		/// <summary>
		/// These are the shop button tints: closed means not owned, opened means owned, and
		/// selected marks the equipped item.
		/// </summary>
		public Color colorShopButtonClosed = Color.gray,
		colorShopButtonOpened = Color.white,

							colorShopButtonSelected = new Color(1f,1f,0f);
		// Блокировка доступа к кнопкам Body и Legs.
		public GameObject[] gosLockBody, gosLockLeg; // Образцы блокировщиков. Клоны должны делаться через Инстантейт. А формироваться будут по списку, прикрепленному в инспекторе.
		/// <summary>
		/// These are indexed by body or leg number. The UpdateBodyButtonsByLegs and
		/// UpdateLegsButtonsByBody tables address indices 0–4 for bodies and 0–5 for legs.
		/// </summary>
		public Image[] gosButtonsBody, gosButtonsLegs; // Ссылка на кнопки в магазине.


		public InputField inputField;
		[Header ("Игровые параметры")]
		public int LevelMax  = 6 ; 								// Количество уровней
		public void OpenGameURL(string sURL)
		{
			Application.OpenURL(sURL);
		}

		public void LoadLevel(string levelName) 				// Грузим уровень
		{
			// Single mode unloads the menu scene before the new one is shown.
			SceneManager.LoadScene(levelName, LoadSceneMode.Single);
		}

		public void btnQuit()
		{
			Application.Quit();
		}

		public void btnStart() 									// Кнопка Старт в главном меню
		{
			// Time.timeScale is global and survives scene loads, so it is reset to 1 before the
			// game scene starts.
			Time.timeScale  = 1;

			// With only one level there is nothing to choose, so level 1 is stored as current and
			// the Game scene loads straight away.
			if (PlayerPrefs.GetInt("levelMax") == 1) // Если максимальный уровень = 1, то запускаем Первый уровень без выбора уровней
			{
				PlayerPrefs.SetInt("levelCurrent",1);		// Первый уровень теперь текущий.
				TextLoading.SetActive(true);				// Сообщение, что уровень грузится
				Application.LoadLevel("Game"); 				// Грузим его
			}
			else 											// Если уровней больше 1
			{
				PopupMainMenu.SetActive (false); 			// выводим Меню с выбором уровня
				PopupLevels.SetActive (true); 				//
			}
		}

		/// <summary>
		/// The level number n is 1-based, matching the "levelStars" keys and
		/// LevelButton.LevelNumber. It is stored under "levelCurrent" before the Game scene loads.
		/// </summary>
		public void btnLevel(int n) 					// Кнопка выбора уровня
		{
			Debug.Log("<color=yellow><b>Уровень " + n + " загружен</b></color>");
			Time.timeScale  = 1;
			PlayerPrefs.SetInt("levelCurrent",n);
			TextLoadingLevel.SetActive (true);

			Application.LoadLevel("Game");
		}

		/// <summary>
		/// Reads "levelStarsN" for N = 1..LevelMax and passes it to the matching button.
		/// LevelButtons must already hold at least LevelMax entries, which PlayerPrefsLoad arranges
		/// when LevelMax is not 1.
		/// </summary>
		public void LoadLevelButtons ()
		{
			for (int i = 0; i < LevelMax; i++) 
			{
				LevelButtons [i].SetStars (PlayerPrefs.GetInt ("levelStars" + (i+1).ToString ()));
			}
		}

		public void btnSoundOnOff()				// Кнопка Вкл/Выкл музыки.
		{
			// The new state is saved in PlayerPrefs first and then applied, so the choice survives
			// restarts.
			bool soundOn;

			// A "sound" value of 0 is sound off, so the press turns it on. The listener is looked
			// up on a camera named "Main Camera", not on CameraAudioListener.
			if (PlayerPrefs.GetInt("sound") == 0)
			{
				PlayerPrefs.SetInt("sound",1);
				soundOn = true;
				ImageSoundButton.sprite = SoundEnabled; 
			}
			else
			{
				PlayerPrefs.SetInt("sound",0);
				soundOn = false;
				ImageSoundButton.sprite = SoundDisabled; 
			}
			GameObject.Find ("Main Camera").GetComponent<AudioListener> ().enabled = soundOn;
		}
			
			/// <summary>
			/// Creates any missing PlayerPrefs keys with defaults, copies the counters into fields,
			/// unlocks levels from the stored star counts and builds the level buttons. It rewrites
			/// "levelMax" every time, so changing LevelMax in the inspector takes effect on the
			/// next start.
			/// </summary>
			public void PlayerPrefsLoad()					// Вспомогательная функция, которая инициализирует и закидывает данные в PlayerPrefs.
			{
			PlayerPrefs.SetInt("levelMax", LevelMax);
				if (PlayerPrefs.HasKey("sound") == false)
				{
					PlayerPrefs.SetInt("sound", 1);			// Изначально звук не отключен
				}
				// A missing "scores" key marks a first run, so the starter loadout is written here
				// as well. The key is the prefix plus the index, so "bMechWeapons0"+"8" gives
				// "bMechWeapons08", and these four lines grant weapon 0 in slot 0 and weapon 8 in
				// slots 0, 1 and 2. Slots 1 and 2 are then equipped with weapon 8.
				if (PlayerPrefs.HasKey("scores") == false)
				{
					PlayerPrefs.SetInt("scores", 0);
				PlayerPrefs.SetInt("bMechWeapons00", 1);
				PlayerPrefs.SetInt("bMechWeapons08", 1);
				PlayerPrefs.SetInt("bMechWeapons18", 1);
				PlayerPrefs.SetInt("bMechWeapons28", 1);
				PlayerPrefs.SetInt("currentWeapons1", 8);
				PlayerPrefs.SetInt("currentWeapons2", 8);
				}
				scores = PlayerPrefs.GetInt("scores");
				if (PlayerPrefs.HasKey("xp") == false)
				{
					PlayerPrefs.SetInt("xp", 0);
				}
				xp = PlayerPrefs.GetInt("xp");
				if (PlayerPrefs.HasKey("kills") == false)
				{
					PlayerPrefs.SetInt("kills", 0);
				}
				kills = PlayerPrefs.GetInt("kills");

				// When the key is missing, "levelCurrent" starts at 0, while btnStart and btnLevel
				// write 1-based values.
				if (PlayerPrefs.HasKey("levelCurrent") == false)
				{
					PlayerPrefs.SetInt("levelCurrent", 0);
				}
				if (PlayerPrefs.HasKey("levelStars1") == false) // Если не существует "levelStars1", значит нет и других levelStarsN.
				{
					PlayerPrefs.SetInt("levelStars1", 0);
				}

				// Star values follow a convention: -1 means locked, 0 means open with no stars,
				// and above 0 means passed. For example, with levelStars1 = 2 and levelStars2 =
				// -1, i = 1 sets levelStars2 to 0. The loop runs once in ascending order, so each
				// passed level opens only the level right after it.
				for (int i = 1; i <= LevelMax; i++) // Проверяем есть ли текущие сведения о кол-ве звездочек на уровнях, если нет, то, записываем дефолтные. Если да, то открываем следующий уровень после пройденного
				{
					if (PlayerPrefs.HasKey("levelStars" + i.ToString()) == false)
					{
						PlayerPrefs.SetInt("levelStars" + i.ToString(), -1); 
					}
					else // Проверка, пройден ли уровень. Если уровень пройден, то разблокируем следующий
					{

						if (PlayerPrefs.GetInt("levelStars" + i.ToString()) > 0 && i != PlayerPrefs.GetInt("levelMax")) // Если уровень пройден и он не последний
						{
							if (PlayerPrefs.GetInt("levelStars" + (i+1).ToString()) == -1) // Проверка следующего уровня, если он до сих пор закрыт, ставим ему 0.
							{
								PlayerPrefs.SetInt("levelStars" + (i+1).ToString(), 0);
							}
						}
					}
				}
				// With a single level the popup is skipped by btnStart, so no buttons are built
				// and LevelButtons keeps its inspector value.
				if (LevelMax != 1) // Если уровней (LevelMax) больше одного, то мы создаем нужное количество кнопок.
				{
					LevelButtons = new LevelButton[LevelMax];
					LevelButtons [0] = LevelButton.GetComponent<LevelButton>(); // Первый компонент в массиве - это уже готовый образец, лежащий в сцене.
					// Clones fill LevelButtons[1]..[LevelMax-1]. For example, LevelMax = 6 gives
					// five clones named btnLevel2 to btnLevel6 next to the template.
					for (int i = 2; i <= LevelMax; i++) 
					{
						GameObject clone = Instantiate (LevelButton) as GameObject; // Клонируем образец
						// Setting the parent this way keeps the world transform, which can leave
						// the clone at an odd scale under a UI panel. The explicit localScale
						// below corrects that.
						clone.transform.parent = PanelLevels.transform;				// Помещаем в панель уровней
						clone.name = "btnLevel" + i.ToString ();
						clone.GetComponent<LevelButton> ().LevelNumber = i;			// Записываем в компоненты новой кнопки, какой мы создаем уровень
						clone.GetComponent<LevelButton> ().TextLevelNumber.text = i.ToString ();
						clone.transform.localScale = new Vector3(1f,1f,1f);			// На всякий случай задаем масштаб
						LevelButtons [i-1] = clone.GetComponent<LevelButton>();
					}
					LoadLevelButtons(); // Запускаем функцию, отвечающую за отображение на кнопках звездочек.
				}
				// The "sound" key drives the listener at startup, as it does for the sound button.
				CameraAudioListener.enabled = PlayerPrefs.GetInt("sound") == 1; // И включаем звук соответственно тому, что загрузили выше.
			}

		/// <summary>
		/// Rebuilds the 3D preview from scratch. The leg is spawned first because the body mount
		/// (TransformBody.trBody) sits on the leg instance. The body is spawned next because the
		/// three weapon mounts (TransformWeapons trWeaponR, trWeaponL, trWeaponT) sit on the body.
		/// currentMechWeapons and trWeaponPlaces must already be length-3 arrays, which ShopLoad
		/// allocates before the first call.
		/// </summary>
		private void UpdateMechView()
		{
			if (currentMechWeapons[0]!=null)
				Destroy(currentMechWeapons[0]);
			if (currentMechWeapons[1] != null)
				Destroy(currentMechWeapons[1]);
			if (currentMechWeapons[2] != null)
				Destroy(currentMechWeapons[2]);
			if (currentMechBody!=null)
				Destroy(currentMechBody);
			if (currentMechLeg!=null)
				Destroy(currentMechLeg);
			currentMechLeg = Instantiate(mechLegs[currentLeg], mechPlace.position, mechPlace.rotation) as GameObject;
			currentMechLeg.transform.parent = mechPlace;
			currentMechLeg.SetActive(true);
			trBodyPlace = currentMechLeg.GetComponent<TransformBody>().trBody;
			currentMechBody = Instantiate(mechBodies[currentBody], trBodyPlace.position, trBodyPlace.rotation) as GameObject;
			currentMechBody.transform.parent = trBodyPlace;
			currentMechBody.SetActive(true);
			trWeaponPlaces[0]= currentMechBody.GetComponent<TransformWeapons>().trWeaponR;
			// Weapon indices come from the saved "currentWeaponsN" keys, not from the
			// currentWeapons array. A weapon that is only selected and not owned is therefore not
			// shown, and callers must save before calling. A missing key reads as 0.
			currentMechWeapons[0] = Instantiate(mechWeapons[PlayerPrefs.GetInt ("currentWeapons0")], trWeaponPlaces[0].position, trWeaponPlaces[0].rotation) as GameObject;
			currentMechWeapons[0].transform.parent = trWeaponPlaces[0];
			currentMechWeapons[0].transform.localScale = new Vector3(1f,1f,1f);
			currentMechWeapons[0].SetActive(true);
			trWeaponPlaces[1]= currentMechBody.GetComponent<TransformWeapons>().trWeaponL;
			currentMechWeapons[1] = Instantiate(mechWeapons[PlayerPrefs.GetInt ("currentWeapons1")], trWeaponPlaces[1].position, trWeaponPlaces[1].rotation) as GameObject;
			currentMechWeapons[1].transform.parent = trWeaponPlaces[1];
			currentMechWeapons[1].transform.localScale = new Vector3(1f,1f,1f);
			currentMechWeapons[1].SetActive(true);
			trWeaponPlaces[2]= currentMechBody.GetComponent<TransformWeapons>().trWeaponT;
			currentMechWeapons[2] = Instantiate(mechWeapons[PlayerPrefs.GetInt ("currentWeapons2")], trWeaponPlaces[2].position, trWeaponPlaces[2].rotation) as GameObject;
			currentMechWeapons[2].transform.parent = trWeaponPlaces[2];
			currentMechWeapons[2].transform.localScale = new Vector3(1f,1f,1f);
			currentMechWeapons[2].SetActive(true);
		}

		/// <summary>
		/// Buys selectedBody only if it is not owned and scores covers its cost. Otherwise nothing
		/// happens. The purchase marks the body as owned and saves the balance but does not equip
		/// it, since currentBody is unchanged. The purchase is then reported with the body name as
		/// the value.
		/// </summary>
		public void ButtonOnlyBuyBody()
		{
			if (bMechBodies[selectedBody] == 0 && scores >= classMechBodies[selectedBody].cost)
			{
				scores -= classMechBodies[selectedBody].cost;
				PlayerPrefs.SetInt("scores", scores);
				bMechBodies[selectedBody] = 1;
				PlayerPrefs.SetInt("bMechBodies" + selectedBody, bMechBodies[selectedBody]);
				UpdateAllButtonsBodyView();
				UpdateBodyInfo();
				UpdateMechView();
				imgButtonBuyBody.gameObject.SetActive(false);
				LANRIDORFlurry.Instance.pSetEventKeyVal ("BuyBody",classMechBodies[selectedBody].bodyName);
			}
		}

		/// <summary>
		/// Enables body buttons according to the equipped leg. Leg 0 allows bodies 0–1, legs 1 and
		/// 5 allow 0–2, leg 2 allows 0–3, and legs 4 and 6 allow all five. For any other leg index
		/// no branch runs and the buttons keep their previous state. Each lock overlay is shown
		/// exactly when its button is disabled.
		/// </summary>
		public void UpdateBodyButtonsByLegs()
		{
			Debug.Log(currentLeg);
			if (currentLeg == 0)
			{
				// С ногами
			 	gosButtonsBody[0].GetComponent<Button>().interactable = true;
				gosButtonsBody[1].GetComponent<Button>().interactable = true;
				gosButtonsBody[2].GetComponent<Button>().interactable = false;
				gosButtonsBody[3].GetComponent<Button>().interactable = false;
				gosButtonsBody[4].GetComponent<Button>().interactable = false;
				gosLockBody[0].gameObject.SetActive(false);
				gosLockBody[1].gameObject.SetActive(false);
				gosLockBody[2].gameObject.SetActive(true);
				gosLockBody[3].gameObject.SetActive(true);
				gosLockBody[4].gameObject.SetActive(true);
			}
			if (currentLeg == 1)
			{
				// С ногами
				gosButtonsBody[0].GetComponent<Button>().interactable = true;
				gosButtonsBody[1].GetComponent<Button>().interactable = true;
				gosButtonsBody[2].GetComponent<Button>().interactable = true;
				gosButtonsBody[3].GetComponent<Button>().interactable = false;
				gosButtonsBody[4].GetComponent<Button>().interactable = false;
				gosLockBody[0].gameObject.SetActive(false);
				gosLockBody[1].gameObject.SetActive(false);
				gosLockBody[2].gameObject.SetActive(false);
				gosLockBody[3].gameObject.SetActive(true);
				gosLockBody[4].gameObject.SetActive(true);
			}

			if (currentLeg == 2)
			{
				// С ногами
				gosButtonsBody[0].GetComponent<Button>().interactable = true;
				gosButtonsBody[1].GetComponent<Button>().interactable = true;
				gosButtonsBody[2].GetComponent<Button>().interactable = true;
				gosButtonsBody[3].GetComponent<Button>().interactable = true;
				gosButtonsBody[4].GetComponent<Button>().interactable = false;
				gosLockBody[0].gameObject.SetActive(false);
				gosLockBody[1].gameObject.SetActive(false);
				gosLockBody[2].gameObject.SetActive(false);
				gosLockBody[3].gameObject.SetActive(false);
				gosLockBody[4].gameObject.SetActive(true);
			}

			if (currentLeg == 4)
			{
				// С ногами
				// Полностью открыт
				gosButtonsBody[0].GetComponent<Button>().interactable = true;
				gosButtonsBody[1].GetComponent<Button>().interactable = true;
				gosButtonsBody[2].GetComponent<Button>().interactable = true;
				gosButtonsBody[3].GetComponent<Button>().interactable = true;
				gosButtonsBody[4].GetComponent<Button>().interactable = true;
				gosLockBody[0].gameObject.SetActive(false);
				gosLockBody[1].gameObject.SetActive(false);
				gosLockBody[2].gameObject.SetActive(false);
				gosLockBody[3].gameObject.SetActive(false);
				gosLockBody[4].gameObject.SetActive(false);
			}

			if (currentLeg == 5)
			{
				// С ногами
				gosButtonsBody[0].GetComponent<Button>().interactable = true;
				gosButtonsBody[1].GetComponent<Button>().interactable = true;
				gosButtonsBody[2].GetComponent<Button>().interactable = true;
				gosButtonsBody[3].GetComponent<Button>().interactable = false;
				gosButtonsBody[4].GetComponent<Button>().interactable = false;
				gosLockBody[0].gameObject.SetActive(false);
				gosLockBody[1].gameObject.SetActive(false);
				gosLockBody[2].gameObject.SetActive(false);
				gosLockBody[3].gameObject.SetActive(true);
				gosLockBody[4].gameObject.SetActive(true);
			}

			if (currentLeg == 6)
			{
				// С ногами
				// Полностью открыт
				gosButtonsBody[0].GetComponent<Button>().interactable = true;
				gosButtonsBody[1].GetComponent<Button>().interactable = true;
				gosButtonsBody[2].GetComponent<Button>().interactable = true;
				gosButtonsBody[3].GetComponent<Button>().interactable = true;
				gosButtonsBody[4].GetComponent<Button>().interactable = true;
				gosLockBody[0].gameObject.SetActive(false);
				gosLockBody[1].gameObject.SetActive(false);
				gosLockBody[2].gameObject.SetActive(false);
				gosLockBody[3].gameObject.SetActive(false);
				gosLockBody[4].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// This is the reverse table, enabling leg buttons according to the equipped body. Bodies 0
		/// and 1 allow all six legs, body 2 allows legs 1–5, body 3 allows legs 2, 3 and 5, and
		/// body 4 allows legs 3 and 5. For other body indices nothing changes.
		/// </summary>
		public void UpdateLegsButtonsByBody()
		{
			Debug.Log(currentBody);
			if (currentBody == 0)
			{
				// С ногами
				gosButtonsLegs[0].GetComponent<Button>().interactable = true;
				gosButtonsLegs[1].GetComponent<Button>().interactable = true;
				gosButtonsLegs[2].GetComponent<Button>().interactable = true;
				gosButtonsLegs[3].GetComponent<Button>().interactable = true;
				gosButtonsLegs[4].GetComponent<Button>().interactable = true;
				gosButtonsLegs[5].GetComponent<Button>().interactable = true;
				gosLockLeg[0].gameObject.SetActive(false);
				gosLockLeg[1].gameObject.SetActive(false);
				gosLockLeg[2].gameObject.SetActive(false);
				gosLockLeg[3].gameObject.SetActive(false);
				gosLockLeg[4].gameObject.SetActive(false);
				gosLockLeg[5].gameObject.SetActive(false);
			}

			if (currentBody == 1)
			{
				// С ногами
				gosButtonsLegs[0].GetComponent<Button>().interactable = true;
				gosButtonsLegs[1].GetComponent<Button>().interactable = true;
				gosButtonsLegs[2].GetComponent<Button>().interactable = true;
				gosButtonsLegs[3].GetComponent<Button>().interactable = true;
				gosButtonsLegs[4].GetComponent<Button>().interactable = true;
				gosButtonsLegs[5].GetComponent<Button>().interactable = true;
				gosLockLeg[0].gameObject.SetActive(false);
				gosLockLeg[1].gameObject.SetActive(false);
				gosLockLeg[2].gameObject.SetActive(false);
				gosLockLeg[3].gameObject.SetActive(false);
				gosLockLeg[4].gameObject.SetActive(false);
				gosLockLeg[5].gameObject.SetActive(false);
			}

			if (currentBody == 2)
			{
				// С ногами
				gosButtonsLegs[0].GetComponent<Button>().interactable = false;
				gosButtonsLegs[1].GetComponent<Button>().interactable = true;
				gosButtonsLegs[2].GetComponent<Button>().interactable = true;
				gosButtonsLegs[3].GetComponent<Button>().interactable = true;
				gosButtonsLegs[4].GetComponent<Button>().interactable = true;
				gosButtonsLegs[5].GetComponent<Button>().interactable = true;
				gosLockLeg[0].gameObject.SetActive(true);
				gosLockLeg[1].gameObject.SetActive(false);
				gosLockLeg[2].gameObject.SetActive(false);
				gosLockLeg[3].gameObject.SetActive(false);
				gosLockLeg[4].gameObject.SetActive(false);
				gosLockLeg[5].gameObject.SetActive(false);
			}

			if (currentBody == 3)
			{
				// С ногами
				gosButtonsLegs[0].GetComponent<Button>().interactable = false;
				gosButtonsLegs[1].GetComponent<Button>().interactable = false;
				gosButtonsLegs[2].GetComponent<Button>().interactable = true;
				gosButtonsLegs[3].GetComponent<Button>().interactable = true;
				gosButtonsLegs[4].GetComponent<Button>().interactable = false;
				gosButtonsLegs[5].GetComponent<Button>().interactable = true;
				gosLockLeg[0].gameObject.SetActive(true);
				gosLockLeg[1].gameObject.SetActive(true);
				gosLockLeg[2].gameObject.SetActive(false);
				gosLockLeg[3].gameObject.SetActive(false);
				gosLockLeg[4].gameObject.SetActive(true);
				gosLockLeg[5].gameObject.SetActive(false);
			}

			if (currentBody == 4)
			{
				// С ногами
				gosButtonsLegs[0].GetComponent<Button>().interactable = false;
				gosButtonsLegs[1].GetComponent<Button>().interactable = false;
				gosButtonsLegs[2].GetComponent<Button>().interactable = false;
				gosButtonsLegs[3].GetComponent<Button>().interactable = true;
				gosButtonsLegs[4].GetComponent<Button>().interactable = false;
				gosButtonsLegs[5].GetComponent<Button>().interactable = true;
				gosLockLeg[0].gameObject.SetActive(true);
				gosLockLeg[1].gameObject.SetActive(true);
				gosLockLeg[2].gameObject.SetActive(true);
				gosLockLeg[3].gameObject.SetActive(false);
				gosLockLeg[4].gameObject.SetActive(true);
				gosLockLeg[5].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// If "mechname" has never been saved, the input field keeps whatever text it already
		/// shows.
		/// </summary>
		void LoadName()
		{
			if (PlayerPrefs.HasKey("mechname"))
			{
				inputField.text = PlayerPrefs.GetString("mechname");
			}
		}
		public void SaveName()
		{
			PlayerPrefs.SetString("mechname", inputField.text);
		}
		/// <summary>
		/// When the selected body is not owned, shows the buy button and the cost. The button is
		/// green if scores covers the cost and red otherwise. When the body is owned, it hides the
		/// button and clears the cost. Name, health and shield are shown in both cases.
		/// </summary>
		public void UpdateBodyInfo()
		{
			if(bMechBodies[selectedBody] == 0)
			{
				imgButtonBuyBody.gameObject.SetActive(true);
				if(scores >= classMechBodies[selectedBody].cost)
				{
					imgButtonBuyBody.sprite = spriteGreen;
				}
				else
				{
					imgButtonBuyBody.sprite = spriteRed;
				}
				textBodyCost.text = classMechBodies[selectedBody].cost.ToString();
			}
			else
			{
				imgButtonBuyBody.gameObject.SetActive(false);
				textBodyCost.text = "";
			}
			textBodyName.text = classMechBodies[selectedBody].bodyName;
			textBodyHealth.text = "HEALTH: " + classMechBodies[selectedBody].healthMax;
			textBodyArmor.text = "SHIELD: " + classMechBodies[selectedBody].armorMax;
		}
		/// <summary>
		/// A blank or whitespace-only name is replaced and saved. Random.Range with int arguments
		/// excludes its upper bound, so names run from "Mech1000" to "Mech9998".
		/// </summary>
		public void CheckName()
		{
			if (inputField.text.Trim() == "")
			{
				inputField.text = "Mech" + Random.Range(1000,9999);
				SaveName();
			}
		}
		/// <summary>
		/// Clicking a body always selects it for the info panel. Only an owned body is also
		/// equipped, saved as "currentBody", redrawn and offered an ad. An unowned body stays in
		/// the preview as it was, and the panel offers the buy button.
		/// </summary>
		public void ButtonBuyBody(int n)
		{
			selectedBody = n;
			if (bMechBodies[n] == 0)
			{
			}
			else
			{
				imgCurrentBody.sprite = classMechBodies[n].sprite;
				currentBody = n;
				PlayerPrefs.SetInt("currentBody", currentBody);
				UpdateAllButtonsBodyView();
				UpdateMechView();
				ShowAdsInMag();
			}
			UpdateBodyInfo();
		}

		/// <summary>
		/// Colours button n by ownership, then repaints the equipped body as selected. During
		/// UpdateAllButtonsBodyView this keeps the highlight even after the loop reaches the
		/// equipped index and overwrites it with the owned colour.
		/// </summary>
		void UpdateButtonBodyView(int n)
		{
			if (bMechBodies[n] == 0)
			{
				buttonsShopBodyImage[n].color = colorShopButtonClosed;
			}
			else
			{
				buttonsShopBodyImage[n].color = colorShopButtonOpened;
			}
			buttonsShopBodyImage[currentBody].color = colorShopButtonSelected;
		}
		void UpdateAllButtonsBodyView()
		{
			// The loop bound is mechBodies.Length, so buttonsShopBodyImage and bMechBodies must be
			// at least that long.
			for (int i = 0; i < mechBodies.Length; i++)
			{
				UpdateButtonBodyView(i);
			}
		}
		/// <summary>
		/// This mirrors ButtonOnlyBuyBody for selectedLeg. It charges the cost, marks the leg as
		/// owned, saves both, refreshes and reports the purchase without equipping the leg.
		/// </summary>
		public void ButtonOnlyBuyLeg()
		{
			if (bMechLegs[selectedLeg] == 0 && scores >= classMechLegs[selectedLeg].cost)
			{
				scores -= classMechLegs[selectedLeg].cost;
				PlayerPrefs.SetInt("scores", scores);
				bMechLegs[selectedLeg] = 1;
				PlayerPrefs.SetInt("bMechLegs" + selectedLeg, bMechLegs[selectedLeg]);
				UpdateAllButtonsLegView();
				UpdateLegInfo();
				imgButtonBuyLeg.gameObject.SetActive(false);
				UpdateMechView();
				LANRIDORFlurry.Instance.pSetEventKeyVal ("BuyLeg",classMechLegs[selectedLeg].nameLeg);
			}
		}	
		/// <summary>
		/// The displayed rotation speed is turnSpeedTop times 100. For example, 0.5 shows as
		/// "ROTATION SPEED: 50".
		/// </summary>
		public void UpdateLegInfo()
		{
			if(bMechLegs[selectedLeg] == 0)
			{
				imgButtonBuyLeg.gameObject.SetActive(true);
				if(scores >= classMechLegs[selectedLeg].cost)
				{
					imgButtonBuyLeg.sprite = spriteGreen;
				}
				else
				{
					imgButtonBuyLeg.sprite = spriteRed;
				}
				textLegCost.text = classMechLegs[selectedLeg].cost.ToString();
			}
			else
			{
				imgButtonBuyLeg.gameObject.SetActive(false);
				textLegCost.text = "";
			}
			textLegName.text = classMechLegs[selectedLeg].nameLeg;
			textLegSpeed.text = "SPEED: " + classMechLegs[selectedLeg].speed;
			textLegRotationSpeed.text = "ROTATION SPEED: " + (100 * classMechLegs[selectedLeg].turnSpeedTop);
		}
		/// <summary>
		/// This mirrors ButtonBuyBody. Every click selects the leg, and only an owned leg is
		/// equipped, saved under "currentLeg", redrawn and offered an ad.
		/// </summary>
		public void ButtonBuyLeg(int n)
		{
			selectedLeg = n;
			if (bMechLegs[n] == 0)
			{

			}
			else
			{
				imgCurrentLeg.sprite = classMechLegs[n].sprite;
				currentLeg = n;
				PlayerPrefs.SetInt("currentLeg", currentLeg);
				UpdateAllButtonsLegView();
				UpdateMechView();
				ShowAdsInMag();
			}
			UpdateLegInfo();
		}

		/// <summary>
		/// The equipped leg is painted selected last, so the loop in UpdateAllButtonsLegView cannot
		/// leave it with the owned colour.
		/// </summary>
		void UpdateButtonLegView(int n)
		{
			if (bMechLegs[n] == 0)
			{
				buttonsShopLegsImage[n].color = colorShopButtonClosed;
			}
			else
			{
				buttonsShopLegsImage[n].color = colorShopButtonOpened;
			}
			buttonsShopLegsImage[currentLeg].color = colorShopButtonSelected;
		}
		void UpdateAllButtonsLegView()
		{
			for (int i = 0; i < mechLegs.Length; i++)
			{
				UpdateButtonLegView(i);
			}
		}
	/// <summary>
	/// n is 1-based (1, 2 or 3). The weapon buttons are recoloured because ownership is tracked per
	/// slot.
	/// </summary>
	public void SetWeaponSlot(int n)
		{
		currentWeaponsSlot = n;
		UpdateAllButtonsWeaponView();
		}
		/// <summary>
		/// Buys the weapon currently selected in the active slot. It requires the weapon to be
		/// unowned in that slot's array and scores to cover its cost. A successful purchase also
		/// equips the weapon at once by saving "currentWeapons{slot-1}", unlike the body and leg
		/// purchases. Only the slot 1 branch reports the purchase.
		/// </summary>
		public void ButtonOnlyBuyWeapon()
		{
		if (currentWeaponsSlot == 1)
		{
			if (bMechWeapons0[currentWeapons[currentWeaponsSlot - 1]] == 0 && scores >= 
				classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].cost)
			{
				scores -= classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].cost;
				PlayerPrefs.SetInt("scores", scores);
				bMechWeapons0[currentWeapons[currentWeaponsSlot - 1]] = 1;
				// The key is the slot digit followed by the weapon index. For example, slot 1 with
				// weapon 12 writes "bMechWeapons012".
				PlayerPrefs.SetInt("bMechWeapons0" + currentWeapons[currentWeaponsSlot - 1], 
					bMechWeapons0[currentWeapons[currentWeaponsSlot - 1]]);
				imgCurrentWeapons[currentWeaponsSlot - 1].sprite = 
					classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].sprite;
				PlayerPrefs.SetInt("currentWeapons" + (currentWeaponsSlot - 1), currentWeapons[currentWeaponsSlot - 1]);
				UpdateAllButtonsWeaponView();
				UpdateWeaponInfo();
				imgButtonBuyWeapon.gameObject.SetActive(false);
				UpdateMechView();
				LANRIDORFlurry.Instance.pSetEventKeyVal ("BuyWeapon",classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].weaponName);
			}
		}
		else
			if (currentWeaponsSlot == 2)
			{
			if (bMechWeapons1[currentWeapons[currentWeaponsSlot - 1]] == 0 && scores >= 
				classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].cost)
			{
				scores -= classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].cost;
				PlayerPrefs.SetInt("scores", scores);
				bMechWeapons1[currentWeapons[currentWeaponsSlot - 1]] = 1;
				PlayerPrefs.SetInt("bMechWeapons1" + currentWeapons[currentWeaponsSlot - 1], 
					bMechWeapons1[currentWeapons[currentWeaponsSlot - 1]]);
				imgCurrentWeapons[currentWeaponsSlot - 1].sprite = 
					classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].sprite;
				PlayerPrefs.SetInt("currentWeapons" + (currentWeaponsSlot - 1), currentWeapons[currentWeaponsSlot - 1]);
				UpdateAllButtonsWeaponView();
				UpdateWeaponInfo();
				imgButtonBuyWeapon.gameObject.SetActive(false);
				UpdateMechView();
			}
			}
		else
			if (currentWeaponsSlot == 3)
			{
			if (bMechWeapons2[currentWeapons[currentWeaponsSlot - 1]] == 0 && scores >= 
				classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].cost)
			{
				scores -= classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].cost;
				PlayerPrefs.SetInt("scores", scores);
				bMechWeapons2[currentWeapons[currentWeaponsSlot - 1]] = 1;
				PlayerPrefs.SetInt("bMechWeapons2" + currentWeapons[currentWeaponsSlot - 1], 
					bMechWeapons2[currentWeapons[currentWeaponsSlot - 1]]);
				imgCurrentWeapons[currentWeaponsSlot - 1].sprite = 
					classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].sprite;
				PlayerPrefs.SetInt("currentWeapons" + (currentWeaponsSlot - 1), currentWeapons[currentWeaponsSlot - 1]);
				UpdateAllButtonsWeaponView();
				UpdateWeaponInfo();
				imgButtonBuyWeapon.gameObject.SetActive(false);
				UpdateMechView();
			}
			}
	}

		/// <summary>
		/// The new index is stored in currentWeapons straight away, even for an unowned weapon, so
		/// the info panel and highlight follow the click. Only an owned weapon is saved as
		/// equipped, shown in the slot image and rebuilt in the preview. The branches select the
		/// ownership array of the active slot.
		/// </summary>
		public void ButtonBuyWeapon(int n)
		{
		Debug.Log("ButtonBuyWeapon: " + n + "  CurrSlot: " + (currentWeaponsSlot - 1));
		currentWeapons[currentWeaponsSlot - 1] = n;
		if (currentWeaponsSlot == 1)
		{
			if(bMechWeapons0[n] == 0)
			{
			}
			else
			{
				imgCurrentWeapons[currentWeaponsSlot - 1].sprite = classMechWeapons[n].sprite;
				currentWeapons[currentWeaponsSlot - 1] = n;
				PlayerPrefs.SetInt("currentWeapons" + (currentWeaponsSlot - 1), currentWeapons[currentWeaponsSlot - 1]);
				UpdateAllButtonsWeaponView();
				UpdateMechView();
				ShowAdsInMag();
			}
		}
		else
			if (currentWeaponsSlot == 2)
			{
			if(bMechWeapons1[n] == 0)
			{
			}
			else
			{
				imgCurrentWeapons[currentWeaponsSlot - 1].sprite = classMechWeapons[n].sprite;
				currentWeapons[currentWeaponsSlot - 1] = n;
				PlayerPrefs.SetInt("currentWeapons" + (currentWeaponsSlot - 1), currentWeapons[currentWeaponsSlot - 1]);
				UpdateAllButtonsWeaponView();
				UpdateMechView();
				ShowAdsInMag();
			}
			}
		else
			if (currentWeaponsSlot == 3)
			{
			if(bMechWeapons2[n] == 0)
			{
			}
			else
			{
				imgCurrentWeapons[currentWeaponsSlot - 1].sprite = classMechWeapons[n].sprite;
				currentWeapons[currentWeaponsSlot - 1] = n;
				PlayerPrefs.SetInt("currentWeapons" + (currentWeaponsSlot - 1), currentWeapons[currentWeaponsSlot - 1]);
				UpdateAllButtonsWeaponView();
				UpdateMechView();
				ShowAdsInMag();
			}
			}
			// These run for owned and unowned clicks alike, so the buy button and highlight
			// reflect the new selection either way.
			UpdateWeaponInfo();
			UpdateAllButtonsWeaponView();
		}
		/// <summary>
		/// currentWeaponsSlot must be 1–3, because the shared lines below index
		/// currentWeapons[slot-1]. The buy button and cost follow the active slot's ownership, in
		/// the same way as UpdateBodyInfo.
		/// </summary>
		public void UpdateWeaponInfo()
		{
		if (currentWeaponsSlot == 1)
		{
			if(bMechWeapons0[currentWeapons[currentWeaponsSlot - 1]] == 0)
			{
				imgButtonBuyWeapon.gameObject.SetActive(true);
				if(scores >= classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].cost)
				{
					imgButtonBuyWeapon.sprite = spriteGreen;
				}
				else
				{
					imgButtonBuyWeapon.sprite = spriteRed;
				}
				textWeaponCost.text = classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].cost.ToString();
			}
			else
			{
				imgButtonBuyWeapon.gameObject.SetActive(false);
				textWeaponCost.text = "";
			}
		}
		else
			if (currentWeaponsSlot == 2)
			{
			if(bMechWeapons1[currentWeapons[currentWeaponsSlot - 1]] == 0)
			{
				imgButtonBuyWeapon.gameObject.SetActive(true);
				if(scores >= classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].cost)
				{
					imgButtonBuyWeapon.sprite = spriteGreen;
				}
				else
				{
					imgButtonBuyWeapon.sprite = spriteRed;
				}
				textWeaponCost.text = classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].cost.ToString();
			}
			else
			{
				imgButtonBuyWeapon.gameObject.SetActive(false);
				textWeaponCost.text = "";
			}
			}
		else
			if (currentWeaponsSlot == 3)
			{
			if(bMechWeapons2[currentWeapons[currentWeaponsSlot - 1]] == 0)
			{
				imgButtonBuyWeapon.gameObject.SetActive(true);
				if(scores >= classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].cost)
				{
					imgButtonBuyWeapon.sprite = spriteGreen;
				}
				else
				{
					imgButtonBuyWeapon.sprite = spriteRed;
				}
				textWeaponCost.text = classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].cost.ToString();
			}
			else
			{
				imgButtonBuyWeapon.gameObject.SetActive(false);
				textWeaponCost.text = "";
			}
			}
			textWeaponName.text = classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].weaponName;
			// A weapon named "None" shows dashes instead of stats, which also avoids dividing by
			// its fireTimer.
			if (textWeaponName.text != "None")
			{
				textWeaponDamage.text = classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].damage.ToString();
				textWeaponRange.text = classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].range.ToString();
				textWeaponRechSpeed.text = Mathf.Round(classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].fireRechargingTimer) + " SEC";
				// This converts seconds per shot into shots per second, rounded to one decimal.
				// For example, fireTimer 0.3 gives 10/0.3 = 33.3, which rounds to 33, and 33/10
				// gives "3.3 PER SEC".
				textWeaponSpeed.text = (Mathf.Round(10f / classMechWeapons[currentWeapons[currentWeaponsSlot - 1]].fireTimer)/10).ToString() + " PER SEC";
			}
			else
			{
				textWeaponDamage.text = "-";
				textWeaponRange.text = "-";
				textWeaponRechSpeed.text = "-";
				textWeaponSpeed.text = "-";
			}
		}
		/// <summary>
		/// The button colour reflects ownership in the active slot only. The same weapon can be
		/// closed in one slot and opened in another.
		/// </summary>
		void UpdateButtonWeaponView(int n)
		{
		if (currentWeaponsSlot == 1)
		{
			if (bMechWeapons0[n] == 0)
			{
				buttonsShopWeaponsImage[n].color = colorShopButtonClosed;
			}
			else
			{
				buttonsShopWeaponsImage[n].color = colorShopButtonOpened;
			}
		}
		else
			if (currentWeaponsSlot == 2)
			{
			if (bMechWeapons1[n] == 0)
			{
				buttonsShopWeaponsImage[n].color = colorShopButtonClosed;
			}
			else
			{
				buttonsShopWeaponsImage[n].color = colorShopButtonOpened;
			}
			}
		else
			if (currentWeaponsSlot == 3)
			{
			if (bMechWeapons2[n] == 0)
			{
				buttonsShopWeaponsImage[n].color = colorShopButtonClosed;
			}
			else
			{
				buttonsShopWeaponsImage[n].color = colorShopButtonOpened;
			}
			}
		}
		/// <summary>
		/// After colouring by ownership, the selected weapon in the active slot is highlighted. It
		/// is painted near-black yellow (0.1, 0.1, 0) when not owned and with
		/// colorShopButtonSelected when owned.
		/// </summary>
		public void UpdateAllButtonsWeaponView()
		{
			for (int i = 0; i < mechWeapons.Length; i++)
			{
				UpdateButtonWeaponView(i);
			}
		if (currentWeaponsSlot == 1)
		{
			if (bMechWeapons0[currentWeapons[currentWeaponsSlot - 1]] == 0)
			{
				buttonsShopWeaponsImage[currentWeapons[currentWeaponsSlot - 1]].color = new Color(0.1f, 0.1f, 0, 1);
			}
			else
			{
				buttonsShopWeaponsImage[currentWeapons[currentWeaponsSlot - 1]].color = colorShopButtonSelected;
			}
		}
		else
			if (currentWeaponsSlot == 2)
			{
			if (bMechWeapons1[currentWeapons[currentWeaponsSlot - 1]] == 0)
			{
				buttonsShopWeaponsImage[currentWeapons[currentWeaponsSlot - 1]].color = new Color(0.1f, 0.1f, 0, 1);
			}
			else
			{
				buttonsShopWeaponsImage[currentWeapons[currentWeaponsSlot - 1]].color = colorShopButtonSelected;
			}
			}
		else
			if (currentWeaponsSlot == 3)
			{
			if (bMechWeapons2[currentWeapons[currentWeaponsSlot - 1]] == 0)
			{
				buttonsShopWeaponsImage[currentWeapons[currentWeaponsSlot - 1]].color = new Color(0.1f, 0.1f, 0, 1);
			}
			else
			{
				buttonsShopWeaponsImage[currentWeapons[currentWeaponsSlot - 1]].color = colorShopButtonSelected;
			}
			}
		}
		/// <summary>
		/// Loads the shop state and draws the first view. It builds ownership arrays sized to the
		/// prefab catalogues, forces the starter items as owned, reads every flag with a default of
		/// 0 and writes it back so each key exists, then restores the equipped parts and caches the
		/// prefab components. It allocates the preview arrays before the first UpdateMechView and
		/// finishes by drawing buttons, the preview, slot images and the three info panels.
		/// </summary>
		public void ShopLoad()
		{
			bMechBodies = new int[mechBodies.Length];
			bMechLegs = new int[mechLegs.Length];
			bMechWeapons0 = new int[mechWeapons.Length];
		bMechWeapons1 = new int[mechWeapons.Length];
		bMechWeapons2 = new int[mechWeapons.Length];
		// Body 0 and leg 0 are re-granted on every start, so the player always owns at least one
		// of each.
		PlayerPrefs.SetInt("bMechBodies0", 1);
			PlayerPrefs.SetInt("bMechLegs0", 1);
		// Weapon 0 in slot 0 is forced to owned if its key is missing or holds a value below 1.
		if (!PlayerPrefs.HasKey("bMechWeapons00"))
		{
			PlayerPrefs.SetInt("bMechWeapons00", 1);
		}
		else
		{
			if (PlayerPrefs.GetInt("bMechWeapons00") < 1)
			{
				PlayerPrefs.SetInt("bMechWeapons00", 1);
			}
		}
			for (int i = 0; i < bMechBodies.Length; i++)
			{
				if (PlayerPrefs.HasKey("bMechBodies" + i) == true)
				{
					bMechBodies[i] = PlayerPrefs.GetInt("bMechBodies" + i);
				}
				else
				{
					bMechBodies[i] = 0;
				}
				PlayerPrefs.SetInt("bMechBodies" + i, bMechBodies[i]);
			}
			for (int i = 0; i < bMechLegs.Length; i++)
			{
				if (PlayerPrefs.HasKey("bMechLegs" + i) == true)
				{
					bMechLegs[i] = PlayerPrefs.GetInt("bMechLegs" + i);
				}
				else
				{
					bMechLegs[i] = 0;
				}
				PlayerPrefs.SetInt("bMechLegs" + i, bMechLegs[i]);
			}
			for (int i = 0; i < bMechWeapons0.Length; i++)
			{
				if (PlayerPrefs.HasKey("bMechWeapons0" + i) == true)
				{
					bMechWeapons0[i] = PlayerPrefs.GetInt("bMechWeapons0" + i);
				}
				else
				{
					bMechWeapons0[i] = 0;
				}
				PlayerPrefs.SetInt("bMechWeapons0" + i, bMechWeapons0[i]);
			}
		for (int i = 0; i < bMechWeapons1.Length; i++)
		{
			if (PlayerPrefs.HasKey("bMechWeapons1" + i) == true)
			{
				bMechWeapons1[i] = PlayerPrefs.GetInt("bMechWeapons1" + i);
			}
			else
			{
				bMechWeapons1[i] = 0;
			}
			PlayerPrefs.SetInt("bMechWeapons1" + i, bMechWeapons1[i]);
		}
		for (int i = 0; i < bMechWeapons2.Length; i++)
		{
			if (PlayerPrefs.HasKey("bMechWeapons2" + i) == true)
			{
				bMechWeapons2[i] = PlayerPrefs.GetInt("bMechWeapons2" + i);
			}
			else
			{
				bMechWeapons2[i] = 0;
			}
			PlayerPrefs.SetInt("bMechWeapons2" + i, bMechWeapons2[i]);
		}
		if (PlayerPrefs.HasKey("currentBody") == true)
		{
			currentBody = PlayerPrefs.GetInt("currentBody");
		}
		else
		{
			currentBody = 0;
		}
		if (PlayerPrefs.HasKey("currentLeg") == true)
		{
			currentLeg = PlayerPrefs.GetInt("currentLeg");
		}
		else
		{
			currentLeg = 0;
		}
		// Missing keys default to weapon 0. On a first run PlayerPrefsLoad has already written 8
		// for slots 1 and 2, so those slots start with weapon 8.
		currentWeapons = new int[3];
		if (PlayerPrefs.HasKey("currentWeapons0") == true)
		{
			currentWeapons[0] = PlayerPrefs.GetInt("currentWeapons0");
		}
		else
		{
			currentWeapons[0] = 0;
		}
		if (PlayerPrefs.HasKey("currentWeapons1") == true)
		{
			currentWeapons[1] = PlayerPrefs.GetInt("currentWeapons1");
		}
		else
		{
			currentWeapons[1] = 0;
		}
		if (PlayerPrefs.HasKey("currentWeapons2") == true)
		{
			currentWeapons[2] = PlayerPrefs.GetInt("currentWeapons2");
		}
		else
		{
			currentWeapons[2] = 0;
		}
		classMechLegs = new MechLeg[mechLegs.Length];
			for (int i = 0; i < classMechLegs.Length; i++)
			{
				classMechLegs[i] = mechLegs[i].GetComponent<MechLeg>(); // берем компоненты MechLeg с наших подготовленных префабов
			}
			classMechBodies = new MechBody[mechBodies.Length];
			for (int i = 0; i < classMechBodies.Length; i++)
			{
				classMechBodies[i] = mechBodies[i].GetComponent<MechBody>(); // берем компоненты MechBody с наших подготовленных префабов
			}
			classMechWeapons = new MechWeapon[mechWeapons.Length];
			for (int i = 0; i < classMechWeapons.Length; i++)
			{
				classMechWeapons[i] = mechWeapons[i].GetComponent<MechWeapon>();
			}
			// The button image arrays are walked by their own length, so each must be no longer
			// than the matching classMech* array.
			for (int i = 0; i < buttonsShopLegsImage.Length; i++)
			{
				buttonsShopLegsImage[i].sprite = classMechLegs[i].sprite; // расставляем правильные спрайты на кнопки в магазине для мех ног
			}
			for (int i = 0; i < buttonsShopBodyImage.Length; i++)
			{
				buttonsShopBodyImage[i].sprite = classMechBodies[i].sprite; // расставляем правильные спрайты на кнопки в магазине для мех тел
			}
			for (int i = 0; i < buttonsShopWeaponsImage.Length; i++)
			{
				buttonsShopWeaponsImage[i].sprite = classMechWeapons[i].sprite; // расставляем правильные спрайты на кнопки в магазине для выбора оружия
			}
		// These must exist before SetWeaponSlot and UpdateMechView below, which index both arrays.
		currentMechWeapons = new GameObject[3];
		trWeaponPlaces = new Transform[3];
		UpdateAllButtonsBodyView(); // На старте нам необходимо присвоить правильные цвета кнопок. И это функции для тела и для ног
			UpdateAllButtonsLegView();
			// Slot 1 is made active so the weapon buttons and UpdateWeaponInfo have a valid slot
			// from the start.
			SetWeaponSlot(1);
			UpdateMechView();
			imgCurrentLeg.sprite = classMechLegs[currentLeg].sprite;
			imgCurrentBody.sprite = classMechBodies[currentBody].sprite;
			imgCurrentWeapons[0].sprite = classMechWeapons[currentWeapons[0]].sprite;
			imgCurrentWeapons[1].sprite = classMechWeapons[currentWeapons[1]].sprite;
			imgCurrentWeapons[2].sprite = classMechWeapons[currentWeapons[2]].sprite;
		// The selection starts equal to the equipped parts, so the info panels first describe what
		// the mech is wearing.
		selectedBody = currentBody;
			selectedLeg = currentLeg;
		selectedWeapons = new int[3];
		for (int i = 0; i < 3; i++)
		{
			selectedWeapons[i] = currentWeapons[i];
		}
			UpdateBodyInfo();
			UpdateLegInfo();
		UpdateWeaponInfo();
}
		/// <summary>
		/// The chosen mode is saved under "gameMode" and reported with the mode number as the
		/// value.
		/// </summary>
		public void SetMode(int n)
		{
			PlayerPrefs.SetInt("gameMode", n);
			LANRIDORFlurry.Instance.pSetEventKeyVal("Play GameMode", n.ToString());
		}
	void Awake()
	{
		// "GBNHZ" is reset to 0 each time this scene wakes, before any other prefs are loaded.
		PlayerPrefs.SetInt("GBNHZ", 0);
		PlayerPrefsLoad();
		ShopLoad();
		LoadName();
	}

		/// <summary>
		/// Fires only when the cooldown has reached exactly 0. It calls ShowNow on the component of
		/// the object named "GBNHZshow", then starts a 120-second cooldown, so repeated equips
		/// within that window show nothing.
		/// </summary>
		public void ShowAdsInMag()
		{
			if (timerAds == 0)
			{
				GameObject.Find("GBNHZshow").GetComponent<GBNHZshow>().ShowNow();
				timerAds = 120f;
			}
		}
		/// <summary>
		/// timerAds is reduced by scaled frame time and clamped to 0, which lets the exact-zero
		/// check in ShowAdsInMag pass again. For example, after 120 seconds at timeScale 1 it
		/// reaches 0.
		/// </summary>
		void Update()
		{
			ftimer += Time.unscaledDeltaTime;
			if (timerAds > 0)
			{
				timerAds -= Time.deltaTime;
				if (timerAds <= 0)
				{
					timerAds = 0;
				}
			}
		}
}
