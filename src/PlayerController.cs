/*
 * Drives one mech in a Unity scene, whether the locally controlled player, an AI bot or a
 * networked copy of another player, from input through movement, firing, damage and death. Each
 * frame Update first runs a spawn freeze, then, while the mech is alive, calls InputUpdate,
 * TransformsUpdate, UpdateStats, AnimationUpdate and BotAI in that order, so the input fields h,
 * v, h2 and v2 set first are read by movement and animation in the same frame. Mech parts are
 * prefabs chosen by index and rebuilt by UpdateMechView or UpdateMechView2, which also copy
 * speeds, health, armor and weapon stats into this component. Outside single mode the local mech
 * pushes its inputs, stats, name, id and parts to its copies on other clients with Photon RPCs,
 * and bullet hits seen on copies are routed back through SendStatsByNum.
 */
using System;
using UnityEngine;

using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// One instance per mech; isMain, isBot and isSingleMode together pick which branches of nearly
/// every method run, so the same component serves the local player, AI bots and network copies.
/// </summary>
public class PlayerController : MonoBehaviour {
	#region PARAMETERS
	[Header("Main Parameters")]
	public bool isSingleMode = false;
	public bool isBot = false;
	/// <summary>
	/// Index into Main.Instance.spawns and goPlayers, and the value stamped into bullets as
	/// numMechOwner; the free-id search in Start only hands out 0 to 3.
	/// </summary>
	public int playerId = 0;
	public int localKills = 0;
	public bool isMain = false;
	public bool isAlive = false;
	/// <summary>
	/// Set to healthMax by UpdateMechView and RespawnBot; a dead mech comes back to life in Update
	/// once health equals healthMax again.
	/// </summary>
	public int health = 0;
	public int healthMax = 100; 
	public int armor = 0;
	public int armorMax = 100;
	/// <summary>
	/// Reduces incoming damage in Damage: a bonus of 5 halves the raw hit.
	/// </summary>
	public float bonus = 1;
	public float speed = 1;
	/// <summary>
	/// Scales the swipe body rotation in TransformsUpdate; overwritten from the legs part's
	/// turnSpeedLegs on every rebuild.
	/// </summary>
	public float turnSpeed = 0.01f;
	public float turnSpeedBody = 0.04f;
	/// <summary>
	/// When true, TransformsUpdate snaps legs and body straight to the stick headings instead of
	/// only moving relative to the body.
	/// </summary>
	public bool isHardRotation = false;

	[Header("Indicators")]
	public UnityEngine.UI.Image imageIndicatorHealth; 
	public UnityEngine.UI.Image imageIndicatorArmor;
	/// <summary>
	/// Filled by UpdateStatsWeapon for the local player only; since it runs over every slot in
	/// turn, these end up holding the last slot's values.
	/// </summary>
	public int wAmmoInClip = 0; 
	public int wClips = 0; 

	// Weapons
	[System.Serializable]
	public class Weapon {
		/// <summary>
		/// Fire skips any slot whose name is "None".
		/// </summary>
		public string weaponName = "Weapon Name"; 
		public int damage = 0;
		public float range = 0;
		public bool isActive = false;
		/// <summary>
		/// ammoCurrent is a running total across clips and the clip position is derived from it
		/// with modulo ammoClipMax, so this must stay above zero.
		/// </summary>
		public int ammoClipMax = 20; 
		public int ammoCurrent = 0; 
		/// <summary>
		/// Seconds between shots; copied into wt after each shot.
		/// </summary>
		public float fireTimer = 0.2f; 
		/// <summary>
		/// Reload time in seconds; copied into rwt when a clip empties.
		/// </summary>
		public float fireRechargingTimer = 1f; 
		public Sprite sprite;
		public UnityEngine.UI.Image imageWeaponIcon; 
		public Transform bulletPlace;
		public GameObject bullet;
		public GameObject weaponMesh;
		public GameObject fireMesh; 
		/// <summary>
		/// Index into Main.Instance.soundsWeapon; the sound plays only for the local player's
		/// shots.
		/// </summary>
		public int soundNumber = 0; 
		public UnityEngine.UI.Image imageButton; 

		public int cost = 100; 
		/// <summary>
		/// Remaining shot cooldown in seconds; Fire needs both this and rwt at 0, and
		/// UpdateStatsWeapon counts both down each frame, clamped at 0.
		/// </summary>
		public float wt = 0; 
		public float rwt = 0; 

		public UnityEngine.UI.Image imageIndicatorWeaponAmmoCurrent; 
		public UnityEngine.UI.Text textIndicatorWeaponClip; 
		public UnityEngine.UI.Image imageIndicatorWeaponRechargeStatus; 
	}
	/// <summary>
	/// Reference direction for Vector2.Angle in TransformsUpdate, so stick angles are measured from
	/// straight up.
	/// </summary>
	private Vector2 vector2Up = new Vector2(0, 1); 

	//Colors
	public Color colorWeaponOpen = Color.white; 
	public Color colorWeaponClose = Color.gray; 

	//All Weapons
	[Header("Weapons")]
	public Weapon[] weapons; 
	/// <summary>
	/// Frame counter shared by the bot volley timing and the local player's fire rate in
	/// InputUpdate; a negative start adds random delay.
	/// </summary>
	private int fireFrames = 0; 
	
	
	// Inputs
	[Header("Inputs")]
	public float h = 0;	// The horizontal input, likely to come custom input joystick
	public float v = 0;	// The vertical input, likely to come from joystick
	/// <summary>
	/// Second stick, which turns the body when hard rotation is on.
	/// </summary>
	public float h2 = 0; 
	public float v2 = 0; 

	//Body and legs
	[Header("Body and Legs")]
	public Animator anim; 
	public Transform trBody; 
	public Transform trLegs; 

	//Move vars
	private float animSpeed = 0;
	/// <summary>
	/// Unsigned angle in degrees, 0 to 180, between the move stick and up; the side comes from the
	/// sign of h.
	/// </summary>
	public float angle = 0;
	public float angle2 = 0; 
    /// <summary>
    /// Spawn freeze countdown in seconds; while it is above zero Update skips input, movement,
    /// stats and firing.
    /// </summary>
    public float freezeTimer = 0;

	[Header("MechGeneration")]
	public GameObject[] mechLegs;
	public GameObject[] mechBodies;
	public GameObject[] mechWeapons;

	public GameObject currentMechBody;
	public GameObject currentMechLeg;
	/// <summary>
	/// Parent for the instantiated legs; the body and weapons hang off mount points found on the
	/// legs and body prefabs.
	/// </summary>
	public Transform mechPlace;
	public Transform trBodyPlace;

	[Header("Photon")]
	PhotonTransformView m_TransformView;
	public PhotonView photonView;
	/// <summary>
	/// Part indices into mechLegs, mechBodies and mechWeapons; SendMech range-checks incoming
	/// values before storing them here.
	/// </summary>
	public int m_CurrentLeg = 0;
	public int m_CurrentBody = 0;
	public int m_CurrentWeapon0 = 0;
	public int m_CurrentWeapon1 = 0;
	public int m_CurrentWeapon2 = 0;
	
    private Vector3 m_CurrentMovement;

    /// <summary>
    /// Refilled from the body's TransformWeapons component on every rebuild.
    /// </summary>
    public Transform[] trWeaponPlaces = new Transform[3]; //0-Left, 1-Right, 2-Top
    public GameObject[] currentMechWeapons = new GameObject[3]; //0-Left, 1-Right, 2-Top
	public string mechName;
	/// <summary>
	/// Body-relative movement components computed in TransformsUpdate; their length becomes the
	/// animation speed.
	/// </summary>
	private float moveRight = 0; 
	private float moveForward = 0; 

	public GameObject fx; 

	/// <summary>
	/// Counts up to one second of the freeze, after which Update moves the mech to its spawn point
	/// once.
	/// </summary>
	private float spawnTimer = 0;
	private float deadTimer;

	/// <summary>
	/// Frame counter throttling the owner's name broadcast to every 11th frame.
	/// </summary>
	private int nameSendFrames = 0; 
	private int dmg = 0; 

	public TextMesh textMesh; 
	public TextMesh textMeshBack; 

	[Header("Bot")]
	public Transform targetTransform; 
	public Transform targetBodyTransform; 
	/// <summary>
	/// Seconds until BotAI picks a new random chase target.
	/// </summary>
	public float targetTimer = 0; 
    public UnityEngine.NavMeshAgent agent;  
    public float curDist = 0; 
    public float minDist = 0; 
    private float positionSampleTimer = 0; 
    private Vector3 lastPosition; 
    /// <summary>
    /// Positions sampled in Update while alive; movedDistance is the gap between the last two
    /// samples.
    /// </summary>
    private Vector3 previousPosition; 
    private float movedDistance = 0; 
    /// <summary>
    /// Set through SendFire on network copies; while true InputUpdate fires every weapon of that
    /// copy.
    /// </summary>
    public bool isFireBool = false;
    /// <summary>
    /// Body yaw rate in degrees per second applied by TurnLeftRight, set from outside through
    /// SetTurnH.
    /// </summary>
    private float turnH = 0; 

    /// <summary>
    /// Tagged players present when this mech woke; the count picks the first spawn point and the
    /// single-mode id.
    /// </summary>
    private GameObject[] playersAtAwake; 
    public int numOfTargetPlayer = 0; 

    /// <summary>
    /// Shown while the mech is dead and hidden once it is alive again.
    /// </summary>
    public GameObject flame; 

    /// <summary>
    /// Time spent below y = -30; once past 3 seconds the mech's object is destroyed.
    /// </summary>
    private float fallTimer = 0; 

    /// <summary>
    /// Frame counter throttling the death-state broadcast to every sixth frame.
    /// </summary>
    private int deathSendFrames = 0; 

    /// <summary>
    /// Last bullet that entered the trigger, reused across the branches of OnTriggerEnter.
    /// </summary>
    private Bullet bullet; 
    #endregion

    #region UPDATES
    /// <summary>
    /// Fills the four input axes for the local player and mirrors them to other clients; bots and
    /// network copies fire from here instead. This must run before TransformsUpdate, which reads h
    /// and v in the same frame.
    /// </summary>
    private void InputUpdate() {
        //Main Player
        if (isMain) {
            h = CrossPlatformInputManager.GetAxis("Horizontal");
            v = CrossPlatformInputManager.GetAxis("Vertical");
            h2 = CrossPlatformInputManager.GetAxis("Horizontal2");
            v2 = CrossPlatformInputManager.GetAxis("Vertical2");

            if (!isSingleMode) {
                // Sends stick values plus legs and body yaw each frame the mech is alive, so
                // remote copies set their headings directly in SendHV.
                photonView.RPC("SendHV", PhotonTargets.Others, h, v, trLegs.rotation.eulerAngles.y, trBody.eulerAngles.y);
            }
        } else {
            if (isBot) {
                fireFrames++; 
                // Bot volleys: after reaching 12 the counter restarts at a random -10 to -1, so
                // the next volley comes 13 to 22 frames later.
                if (fireFrames >= 12) {
                    fireFrames = UnityEngine.Random.Range(-10, 0);
                    FireFromAllWeapons();
                }
            } else {            	
                // Copies of other players fire every frame while their owner's SendFire flag is
                // on; Fire's own wt cooldown limits the actual rate.
                if (isFireBool) {
                    Debug.Log("Mech=" + mechName + " FireFromAllWeapons");
                    FireFromAllWeapons();
                }
            }
        }

        // The local player fires every second frame while the fire flag is on; the counter is
        // shared with the bot branch, but only one of the two runs for any given mech.
        if (isFireBool && isMain) {
        	fireFrames++; 
                if (fireFrames >= 2) {
                    fireFrames = 0;
                    FireFromAllWeapons();
                }
        }

    }

    /// <summary>
    /// Turns stick input into movement and headings. Only the local player moves its own transform
    /// here; other mechs just compute moveRight and moveForward for animation, and their positions
    /// come from sync or the nav agent.
    /// </summary>
    private void TransformsUpdate() {
        if (h != 0 || v != 0) {
            // Example: h = 1, v = 0 gives 90; h = 0, v = -1 gives 180.
            angle = Vector2.Angle(vector2Up, new Vector2(h, v));

            if (isHardRotation) {
                // Vector2.Angle never returns a sign, so the sign of h chooses left or right yaw.
                if (h > 0) {
                    trLegs.rotation = Quaternion.Euler(new Vector3(0, angle, 0));
                } else {
                    trLegs.rotation = Quaternion.Euler(new Vector3(0, -angle, 0));
                }
            }
            
            // Splits the stick into body-relative parts: for h = 0.5, v = 0.5 the angle is 45, so
            // moveRight and moveForward are both about 0.354; when v is negative the angle passes
            // 90, the cosine turns negative and moveForward goes backwards.
            moveRight = h * Mathf.Sin(angle * Mathf.PI / 180);
            moveForward = v * Mathf.Sign(v) * Mathf.Cos(angle * Mathf.PI / 180);


            if (isMain) {
            	// While the lose popup is showing the mech stays still, and the movement values
            	// are zeroed so AnimationUpdate drops the animation speed to zero.
            	if (!Main.Instance.gm.PopupLose.activeSelf) {
		            m_CurrentMovement = trBody.forward * moveForward + trBody.right * moveRight;
		            // Movement is in the body's frame, not world axes, scaled by the legs' speed
		            // and frame time.
		            transform.position += m_CurrentMovement * speed * Time.deltaTime;

		            // The body hangs under a mount on the legs, so turning the legs carries it
		            // along; capturing its forward first lets the lines below restore where the
		            // body was facing.
		            Vector3 bodyForward = trBody.forward;

		            trLegs.LookAt(transform.position + m_CurrentMovement * 100);
		            // LookAt can tilt when the target is not level; rebuilding the rotation from
		            // yaw alone keeps the legs upright, and the same is done for the body.
		            trLegs.rotation = Quaternion.Euler(new Vector3(0, trLegs.rotation.eulerAngles.y, 0) );
		            trBody.LookAt(transform.position + bodyForward * 100);
		            trBody.rotation = Quaternion.Euler(new Vector3(0, trBody.rotation.eulerAngles.y, 0) );
		        } else {
            		moveRight = 0;
		            moveForward = 0;
            	}
            }
        }
        
        if (h2 != 0 || v2 != 0) {
            angle2 = Vector2.Angle(vector2Up, new Vector2(h2, v2));

            // In hard rotation mode the right stick sets the body to an absolute yaw of angle2,
            // with its side taken from the sign of h2.
            if (isHardRotation) {
                trBody.Rotate(0, -Mathf.Sign(h)*angle, 0);
                if (h2 > 0) {
                    trBody.rotation = Quaternion.Euler(new Vector3(0, angle2, 0));
                } else {
                    trBody.rotation =  Quaternion.Euler(new Vector3(0, -angle2, 0)); 
                }
            }            
        }

		#region SIMPLESWIPE
		// Swipe steering: body yaw follows the swipe delta, plus a steady 100 times turnSpeed per
		// second while the pointer is held more than 50 left or right of where the swipe began.
		if (Main.Instance.simpleSwipe.isOn) {
			trBody.Rotate(Vector3.up * Main.Instance.simpleSwipe.dx * 600 * turnSpeed * Time.deltaTime);
            if (Main.Instance.simpleSwipe.mouseCurrX < Main.Instance.simpleSwipe.firstX-50) {
                trBody.Rotate(Vector3.up * -100 * turnSpeed * Time.deltaTime);
            } else {
                if (Main.Instance.simpleSwipe.mouseCurrX > Main.Instance.simpleSwipe.firstX + 50) {
                    trBody.Rotate(Vector3.up * 100 * turnSpeed * Time.deltaTime);
                }   
            }
		}
		#endregion

        // Applied last, so the button turn rate adds on top of stick and swipe rotation.
        TurnLeftRight();
    }
    /// <summary>
    /// Sets the body turn rate in degrees per second; TurnLeftRight keeps applying it each frame
    /// until it is set back to 0.
    /// </summary>
    public void SetTurnH(float t) {
        turnH = t; 
    }
    public void TurnLeftRight() {
        trBody.Rotate(Vector3.up * turnH * Time.deltaTime);
    }

    /// <summary>
    /// Tries every slot; Fire itself skips empty, inactive, cooling or reloading slots, so calling
    /// this each frame only fires the slots that are ready.
    /// </summary>
    public void FireFromAllWeapons() {
        for (int i = 0; i < weapons.Length; i++) {
            Fire(i);
        }
    }
    /// <summary>
    /// Needs imageWeaponIcon assigned; Start calls it only for the local player, after
    /// UpdateMechView has filled the sprites.
    /// </summary>
    void SetWeaponIcon(int n) {
        weapons[n].imageWeaponIcon.sprite = weapons[n].sprite; 
    }

    /// <summary>
    /// Fires slot n when it is named, active, off cooldown, not reloading and has ammo. Example
    /// with ammoClipMax 20 and a total of 2000: each shot drops the total by one and sets wt; the
    /// 20th shot reaches 1980, which divides by 20, so 20 is added back to make 2000 again and the
    /// reload timer starts.
    /// </summary>
    void Fire (int n) {
        if (weapons[n].weaponName != "None" && weapons[n].isActive && weapons[n].wt == 0 && weapons[n].rwt == 0 && weapons[n].ammoCurrent > 0) {
            weapons[n].ammoCurrent--; 
            weapons[n].wt = weapons[n].fireTimer; 
            // A total that is a multiple of ammoClipMax right after the decrement marks an emptied
            // clip.
            if (weapons[n].ammoCurrent % weapons[n].ammoClipMax == 0) {
                weapons[n].ammoCurrent = weapons[n].ammoCurrent + weapons[n].ammoClipMax;
                weapons[n].rwt = weapons[n].fireRechargingTimer;
            }
            if (weapons[n].fireMesh != null) {
                weapons[n].fireMesh.SetActive(true);
            }

            // Only slots with a bullet prefab spawn a projectile; numMechOwner tags it with this
            // mech's id so OnTriggerEnter can credit the shooter and skip the shooter's own
            // trigger.
            if (weapons[n].bullet != null) {
            	if (isMain) {
            		// soundNumber must be a valid index into Main.Instance.soundsWeapon.
            		if (Main.Instance.soundsWeapon[weapons[n].soundNumber] != null) {
            			Main.Instance.soundsWeapon[weapons[n].soundNumber].Play();
            		}
            	}
                GameObject bulletObject = (GameObject)Instantiate(weapons[n].bullet, weapons[n].bulletPlace.position, weapons[n].bulletPlace.rotation);
				bulletObject.GetComponent<Bullet>().numMechOwner = playerId; 
            }
            
            if (weapons[n].ammoCurrent == 0) {
                weapons[n].rwt = 0;
                weapons[n].isActive = false;
                if (isMain) {
                	weapons[n].imageButton.color = colorWeaponClose; 
                }
            }
        }
    }
    /// <summary>
    /// Toggles the slot; for the local player UpdateStatsWeapon recolours its button to match on
    /// the next frame.
    /// </summary>
    public void ActiveDeactiveWeapon(int n) {
        weapons[n].isActive = !weapons[n].isActive;
    }
    /// <summary>
    /// Refreshes one slot's HUD for the local player and, for every mech, counts the shot and
    /// reload timers down by frame time, clamped at zero.
    /// </summary>
    private void UpdateStatsWeapon(int n) {
        if (isMain) {
            // Subtracting one before the modulo makes a full clip read as full rather than empty.
            // Example: clip 20, total 1995 gives (1994 % 20) + 1 = 15 rounds and 1994 / 20 = 99
            // spare clips; the gauge fills 15/20 of its three-quarter arc, 0.5625.
            wAmmoInClip = (weapons[n].ammoCurrent-1) % weapons[n].ammoClipMax + 1;
            wClips = (weapons[n].ammoCurrent-1) / weapons[n].ammoClipMax;
            weapons[n].imageIndicatorWeaponAmmoCurrent.fillAmount = (wAmmoInClip * 1f) / (weapons[n].ammoClipMax * 1f) * (3.0f/4.0f); 
            weapons[n].textIndicatorWeaponClip.text = string.Empty;
            

            // During a reload the recharge gauge shows the fraction left while the ammo gauge
            // fills back up: with rwt 0.25 of a 1 second reload, status is 0.25 and the ammo fill
            // is 0.75 * 0.75 = 0.5625.
            if (weapons[n].rwt > 0) {
                weapons[n].imageIndicatorWeaponRechargeStatus.fillAmount = weapons[n].rwt / weapons[n].fireRechargingTimer; 
                weapons[n].imageIndicatorWeaponAmmoCurrent.fillAmount = (3.0f / 4.0f) * (1 - weapons[n].imageIndicatorWeaponRechargeStatus.fillAmount); 
            } else {
                weapons[n].imageIndicatorWeaponRechargeStatus.fillAmount = 0; 
            }

            weapons[n].imageButton.sprite = weapons[n].sprite; 

            if (weapons[n].isActive) {
                weapons[n].imageButton.color = colorWeaponOpen; 
            } else {
                weapons[n].imageButton.color = colorWeaponClose; 
            }
        }

        // These timers tick for every mech, not only the local player, which is what lets bots and
        // copies fire again after a shot.
        weapons[n].wt -= Time.deltaTime; 
        if (weapons[n].wt < 0) {
            weapons[n].wt = 0; 
        }

        weapons[n].rwt -= Time.deltaTime; 
        if (weapons[n].rwt < 0) {
            weapons[n].rwt = 0; 
        }
    }

    /// <summary>
    /// Rebuilds the mech from part prefabs. The local player reads its part choices from
    /// PlayerPrefs and sends them to other clients; a copy instead asks the others with SendMechUpd
    /// and builds with whatever indices it holds so far. Old parts are destroyed first, then legs,
    /// body and weapons are instantiated in that order, because each hangs from a mount on the part
    /// before it. Health and armor are reset to full.
    /// </summary>
    private void UpdateMechView() {
    	if (currentMechWeapons[0] != null) {
    		Destroy(currentMechWeapons[0]); 
    	}
		if (currentMechWeapons[1] != null) {
    		Destroy(currentMechWeapons[1]); 
    	}
    	if (currentMechWeapons[2] != null) {
    		Destroy(currentMechWeapons[2]); 
    	}
    	if (currentMechBody != null) {
    		Destroy(currentMechBody); 
    	}
    	if (currentMechLeg != null) {
    		Destroy(currentMechLeg); 
    	}
		
		if (isMain) {
			m_CurrentLeg = PlayerPrefs.GetInt("currentLeg"); 
			m_CurrentBody = PlayerPrefs.GetInt("currentBody"); 
			m_CurrentWeapon0 = PlayerPrefs.GetInt("currentWeapons1"); 
			m_CurrentWeapon1 = PlayerPrefs.GetInt("currentWeapons0"); 
			m_CurrentWeapon2 = PlayerPrefs.GetInt("currentWeapons2"); 
			
			if (!isSingleMode) {
				// Other clients' copies of this mech only store these indices in SendMech; they
				// rebuild when SendMechUpd or the end of the spawn wait calls UpdateMechView2.
				photonView.RPC("SendMech", PhotonTargets.Others, m_CurrentLeg, m_CurrentBody, m_CurrentWeapon0, m_CurrentWeapon1, m_CurrentWeapon2);
			}
		} else {
			if (!isSingleMode) {
				// Every other client runs SendMechUpd on its instance of this mech, which
				// rebroadcasts the indices that instance holds and rebuilds it.
				photonView.RPC("SendMechUpd", PhotonTargets.Others, true);
			}
		}

		// The index must lie within mechLegs, and the legs prefab must carry a TransformBody so
		// the body mount can be found.
		currentMechLeg = (GameObject)Instantiate(mechLegs[m_CurrentLeg], mechPlace.position, mechPlace.rotation); 
        currentMechLeg.transform.parent = mechPlace; 
        currentMechLeg.SetActive(true); 
        trBodyPlace = currentMechLeg.GetComponent<TransformBody>().trBody; 

        currentMechBody = (GameObject)Instantiate(mechBodies[m_CurrentBody], trBodyPlace.position, trBodyPlace.rotation); 
        currentMechBody.transform.parent = trBodyPlace; 
        currentMechBody.SetActive(true); 

        /// WEAPONS
        trWeaponPlaces[0] = currentMechBody.GetComponent<TransformWeapons>().trWeaponL;
        // Slot 0 uses the body's left mount, slot 1 the right and slot 2 the top, matching the
        // order of weapons[0..2].
        currentMechWeapons[0] = (GameObject)Instantiate(mechWeapons[m_CurrentWeapon0], trWeaponPlaces[0].position, trWeaponPlaces[0].rotation); 
        currentMechWeapons[0].transform.parent = trWeaponPlaces[0]; 
        currentMechWeapons[0].SetActive(true);

        trWeaponPlaces[1] = currentMechBody.GetComponent<TransformWeapons>().trWeaponR;
        currentMechWeapons[1] = (GameObject)Instantiate(mechWeapons[m_CurrentWeapon1], trWeaponPlaces[1].position, trWeaponPlaces[1].rotation); 
        currentMechWeapons[1].transform.parent = trWeaponPlaces[1]; 
        currentMechWeapons[1].transform.localScale = new Vector3(1, 1, 1); 
        currentMechWeapons[1].SetActive(true);

        trWeaponPlaces[2] = currentMechBody.GetComponent<TransformWeapons>().trWeaponT; 
        currentMechWeapons[2] = (GameObject)Instantiate(mechWeapons[m_CurrentWeapon2], trWeaponPlaces[2].position, trWeaponPlaces[2].rotation); 
        currentMechWeapons[2].transform.parent = trWeaponPlaces[2]; 
        currentMechWeapons[2].SetActive(true);
        ///WEAPONS

        currentMechLeg.transform.position += new Vector3(0, -2, 0);

		// The Animator lives on the legs prefab, so it has to be fetched again after every
		// rebuild.
		anim = currentMechLeg.GetComponent<Animator>();
		// Each part prefab must carry its stats component; their values are copied into this
		// controller and into weapons[0..2], so weapons needs at least three entries.
		MechLeg mst = currentMechLeg.GetComponent<MechLeg>(); 
		MechBody mstb = currentMechBody.GetComponent<MechBody>(); 
		MechWeapon mstw0 = currentMechWeapons[0].GetComponent<MechWeapon>(); 
		MechWeapon mstw1 = currentMechWeapons[1].GetComponent<MechWeapon>(); 
		MechWeapon mstw2 = currentMechWeapons[2].GetComponent<MechWeapon>(); 

		/// MECH PREFERENCES
		// Mech Legs
		speed = mst.speed;
		turnSpeed = mst.turnSpeedLegs;
		turnSpeedBody = mst.turnSpeedTop;

		// Mech Body
		healthMax = (int) mstb.healthMax;
		// A fresh build starts at full health and armor, unlike UpdateMechView2, which only
		// clamps.
		health = healthMax;
		armorMax = (int) mstb.armorMax;
		armor = armorMax;
		bonus = mstb.bonus;

		// Weapons
		
		// Mech Left Weapon
		weapons[0].weaponName = mstw0.weaponName; //Weapon Name
		weapons[0].damage = mstw0.damage;
		weapons[0].range = mstw0.range;

		weapons[0].ammoClipMax = mstw0.ammoClipMax;
		// Each slot starts with 100 clips' worth as one running total, which Fire and
		// UpdateStatsWeapon split into clips with modulo.
		weapons[0].ammoCurrent = weapons[0].ammoClipMax * 100 ;
		weapons[0].fireTimer = mstw0.fireTimer; 
		weapons[0].fireRechargingTimer = mstw0.fireRechargingTimer; 
		weapons[0].sprite = mstw0.sprite; 
		weapons[0].bulletPlace = mstw0.bulletPlace;
		weapons[0].bullet = mstw0.bullet;
		weapons[0].weaponMesh = mstw0.weaponMesh;
		weapons[0].fireMesh = mstw0.fireMesh;
		weapons[0].soundNumber = mstw0.soundNumber; 

		// Integer division: a part cost of 250 becomes 25.
		weapons[0].cost = mstw0.cost / 10; 

		// Mech Right Weapon
		weapons[1].weaponName = mstw1.weaponName; //Weapon Name
		weapons[1].damage = mstw1.damage;
		weapons[1].range = mstw1.range;

		weapons[1].ammoClipMax = mstw1.ammoClipMax;
		weapons[1].ammoCurrent = weapons[1].ammoClipMax * 100 ;
		weapons[1].fireTimer = mstw1.fireTimer; 
		weapons[1].fireRechargingTimer = mstw1.fireRechargingTimer; 
		weapons[1].sprite = mstw1.sprite; 
		weapons[1].bulletPlace = mstw1.bulletPlace;
		weapons[1].bullet = mstw1.bullet;
		weapons[1].weaponMesh = mstw1.weaponMesh;
		weapons[1].fireMesh = mstw1.fireMesh;
		weapons[1].soundNumber = mstw1.soundNumber; 

		weapons[1].cost = mstw1.cost / 10; 

		// Mech Top Weapon
		weapons[2].weaponName = mstw2.weaponName; //Weapon Name
		weapons[2].damage = mstw2.damage;
		weapons[2].range = mstw2.range;

		weapons[2].ammoClipMax = mstw2.ammoClipMax;
		weapons[2].ammoCurrent = weapons[2].ammoClipMax * 100 ;
		weapons[2].fireTimer = mstw2.fireTimer; 
		weapons[2].fireRechargingTimer = mstw2.fireRechargingTimer; 
		weapons[2].sprite = mstw2.sprite; 
		weapons[2].bulletPlace = mstw2.bulletPlace;
		weapons[2].bullet = mstw2.bullet;
		weapons[2].weaponMesh = mstw2.weaponMesh;
		weapons[2].fireMesh = mstw2.fireMesh;
		weapons[2].soundNumber = mstw2.soundNumber; 
		
		weapons[2].cost = mstw2.cost / 10; 
		/// MECH PREFERENCES

		trLegs = currentMechLeg.transform;
		trBody = currentMechBody.transform;
		// The camera follows the body, so the view turns with the aim rather than with the legs.
		if (isMain) {
			Main.Instance.smoothFollow.SetSmoothFollowTarget(trBody, trBody, 0);
		}
    }
    /// <summary>
    /// Hard-sets this copy's position; the owner sends it from Start and again when its spawn wait
    /// ends.
    /// </summary>
    [PunRPC]
    void SendPos(Vector3 position) {
    	transform.position = position; 
    }
    [PunRPC]
    void SendRot(float r) {
    }	
    
	// Inputs R P C 
    [PunRPC]
    void SendHV(float horizontal, float vertical, float legsHeading, float bodyHeading) {
    	// The stored stick values let this copy's TransformsUpdate and AnimationUpdate pick run or
    	// idle, while the yaws are taken as given, with no local movement.
    	h = horizontal; 
    	v = vertical; 
	    trLegs.rotation = Quaternion.Euler(new Vector3(0, legsHeading, 0));
        trBody.rotation = Quaternion.Euler(new Vector3(0, bodyHeading, 0));
    }
    
    /// <summary>
    /// Broadcast with a player name; only non-local instances whose mechName matches take the flag,
    /// which InputUpdate then acts on.
    /// </summary>
    [PunRPC]
    public void SendFire(string playerName, bool fire) {
        if (!isMain) {
        	if (playerName == mechName) {
	        	Debug.Log("Mech="+mechName+" SendFire?=" + fire); 
	        	isFireBool = fire;
	        }
        }
    }    

    [PunRPC]
    void SendStats(int newHealth, int newArmor) {
    	// Mirrors the owner's values each frame; a dead copy revives in Update once this brings
    	// health back to healthMax.
    	health= newHealth; 
    	armor= newArmor; 
    }
    [PunRPC]
    void SendPID(int id) {
    	// Stored so bullets fired by this copy carry the owner's id as numMechOwner.
    	playerId = id; 
    }
    [PunRPC]
    void SendName(string playerName, int kills) {
    	// Updates both floating name labels and the kill count; the owner resends this every 11th
    	// frame.
    	mechName = playerName; 
    	textMesh.text = playerName;
    	textMeshBack.text = playerName;
    	localKills = kills;
    }
    [PunRPC]
    void SendSMP(int id) {
    	// Runs on this client when another player's mech starts; it sets isSingleMode false on
    	// Main.Instance.plc and shows a join message with the newcomer's name.
    	Main.Instance.plc.isSingleMode = false;
    	Main.Instance.textStatusBar.text = mechName + " connected"; 
    	Main.Instance.textStatusBar.gameObject.SetActive(true);
    	
    }

	/// <summary>
	/// Sent from the client that saw the hit; each receiver applies Damage only on the instance
	/// whose view id matches the one carried in the message.
	/// </summary>
	[PunRPC]
    void SendStatsByNum(int damage, int viewID, string killerName) {
    	if (photonView.viewID == viewID) {
    			Damage(damage, killerName); 
    	}
    }

    /// <summary>
    /// Range guard for part indices arriving over the network: false for a null array or for any
    /// negative or too-large index.
    /// </summary>
    private static bool IsPartIndex(int i, GameObject[] parts) {
    	return parts != null && i >= 0 && i < parts.Length;
    }

    [PunRPC]
    void SendMech(int leg, int body, int weapon0, int weapon1, int weapon2) {
    	// A message with any bad index is dropped whole, leaving the old indices, so the indexing
    	// in UpdateMechView2 stays in range.
    	if (!IsPartIndex(leg, mechLegs) || !IsPartIndex(body, mechBodies) || !IsPartIndex(weapon0, mechWeapons) || !IsPartIndex(weapon1, mechWeapons) || !IsPartIndex(weapon2, mechWeapons)) {
    		return;
    	}
    	m_CurrentLeg = leg; 
    	m_CurrentBody = body; 
    	m_CurrentWeapon0 = weapon0; 
    	m_CurrentWeapon1 = weapon1; 
    	m_CurrentWeapon2 = weapon2; 
    }
    [PunRPC]
    void SendMechUpd(bool b) {
				// Answers a copy's request: resends this instance's part indices, then rebuilds
				// with them. The bool argument is never read.
				if (!isSingleMode) {
					photonView.RPC("SendMech", PhotonTargets.Others, m_CurrentLeg, m_CurrentBody, m_CurrentWeapon0, m_CurrentWeapon1, m_CurrentWeapon2);
				}
				UpdateMechView2();
    	
    }  

	[PunRPC]
    void SendBonus(string s) {
    }  

    [PunRPC]
    private void SendDeath(string playerName, bool alive) {
    	// Applies the death state to the matching instance; on death health and armor go to zero,
    	// so the HUD and the later revival check start from nothing.
    	if (playerName == mechName) {
    		isAlive = alive;
    		if (!alive) {    		
    			health = 0; 
    			armor = 0; 
    		}
    	}
    }

    /// <summary>
    /// Same build as UpdateMechView, but it uses the indices already stored, reads no PlayerPrefs,
    /// sends no RPCs, and keeps current health and armor, only clamping them to the new maxima.
    /// </summary>
    private void UpdateMechView2() {
    	if (currentMechWeapons[0] != null) {
    		Destroy(currentMechWeapons[0]); 
    	}
		if (currentMechWeapons[1] != null) {
    		Destroy(currentMechWeapons[1]); 
    	}
    	if (currentMechWeapons[2] != null) {
    		Destroy(currentMechWeapons[2]); 
    	}
    	if (currentMechBody != null) {
    		Destroy(currentMechBody); 
    	}
    	if (currentMechLeg != null) {
    		Destroy(currentMechLeg); 
    	}
		
		currentMechLeg = (GameObject)Instantiate(mechLegs[m_CurrentLeg], mechPlace.position, mechPlace.rotation); 
        currentMechLeg.transform.parent = mechPlace; 
        currentMechLeg.SetActive(true); 
        trBodyPlace = currentMechLeg.GetComponent<TransformBody>().trBody; 

        currentMechBody = (GameObject)Instantiate(mechBodies[m_CurrentBody], trBodyPlace.position, trBodyPlace.rotation); 
        currentMechBody.transform.parent = trBodyPlace; 
        currentMechBody.SetActive(true); 

        /// WEAPONS
        trWeaponPlaces[0] = currentMechBody.GetComponent<TransformWeapons>().trWeaponL;
        currentMechWeapons[0] = (GameObject)Instantiate(mechWeapons[m_CurrentWeapon0], trWeaponPlaces[0].position, trWeaponPlaces[0].rotation); 
        currentMechWeapons[0].transform.parent = trWeaponPlaces[0]; 
        currentMechWeapons[0].SetActive(true);

        trWeaponPlaces[1] = currentMechBody.GetComponent<TransformWeapons>().trWeaponR;
        currentMechWeapons[1] = (GameObject)Instantiate(mechWeapons[m_CurrentWeapon1], trWeaponPlaces[1].position, trWeaponPlaces[1].rotation); 
        currentMechWeapons[1].transform.parent = trWeaponPlaces[1]; 
        currentMechWeapons[1].transform.localScale = new Vector3(1, 1, 1); 
        currentMechWeapons[1].SetActive(true);

        trWeaponPlaces[2] = currentMechBody.GetComponent<TransformWeapons>().trWeaponT; 
        currentMechWeapons[2] = (GameObject)Instantiate(mechWeapons[m_CurrentWeapon2], trWeaponPlaces[2].position, trWeaponPlaces[2].rotation); 
        currentMechWeapons[2].transform.parent = trWeaponPlaces[2]; 
        currentMechWeapons[2].SetActive(true);
        ///WEAPONS

        currentMechLeg.transform.position += new Vector3(0, -2, 0);

		anim = currentMechLeg.GetComponent<Animator>();

		MechLeg mst = currentMechLeg.GetComponent<MechLeg>(); 
		MechBody mstb = currentMechBody.GetComponent<MechBody>(); 
		MechWeapon mstw0 = currentMechWeapons[0].GetComponent<MechWeapon>(); 
		MechWeapon mstw1 = currentMechWeapons[1].GetComponent<MechWeapon>(); 
		MechWeapon mstw2 = currentMechWeapons[2].GetComponent<MechWeapon>(); 
		
		/// MECH PREFERENCES
		// Mech Legs
		speed = mst.speed;
		turnSpeed = mst.turnSpeedLegs;
		turnSpeedBody = mst.turnSpeedTop;

		// Mech Body
		healthMax = (int) mstb.healthMax;
		// Example: health 150 with a new healthMax of 100 becomes 100, while health 60 stays 60.
		if (health > healthMax) {
			health = healthMax; 
		}
		armorMax = (int) mstb.armorMax;
		if (armor > armorMax) {
			armor = armorMax; 
		}
		bonus = mstb.bonus;

		// Weapons
		
		// Mech Left Weapon
		weapons[0].weaponName = mstw0.weaponName; //Weapon Name
		weapons[0].damage = mstw0.damage;
		weapons[0].range = mstw0.range;

		weapons[0].ammoClipMax = mstw0.ammoClipMax;
		weapons[0].ammoCurrent = weapons[0].ammoClipMax * 100 ;
		weapons[0].fireTimer = mstw0.fireTimer; 
		weapons[0].fireRechargingTimer = mstw0.fireRechargingTimer; 
		weapons[0].sprite = mstw0.sprite; 
		weapons[0].bulletPlace = mstw0.bulletPlace;
		weapons[0].bullet = mstw0.bullet;
		weapons[0].weaponMesh = mstw0.weaponMesh;
		weapons[0].fireMesh = mstw0.fireMesh;
		weapons[0].soundNumber = mstw0.soundNumber; 

		weapons[0].cost = mstw0.cost / 10; 

		// Mech Right Weapon
		weapons[1].weaponName = mstw1.weaponName; //Weapon Name
		weapons[1].damage = mstw1.damage;
		weapons[1].range = mstw1.range;

		weapons[1].ammoClipMax = mstw1.ammoClipMax;
		weapons[1].ammoCurrent = weapons[1].ammoClipMax * 100 ;
		weapons[1].fireTimer = mstw1.fireTimer; 
		weapons[1].fireRechargingTimer = mstw1.fireRechargingTimer; 
		weapons[1].sprite = mstw1.sprite; 
		weapons[1].bulletPlace = mstw1.bulletPlace;
		weapons[1].bullet = mstw1.bullet;
		weapons[1].weaponMesh = mstw1.weaponMesh;
		weapons[1].fireMesh = mstw1.fireMesh;
		weapons[1].soundNumber = mstw1.soundNumber; 

		weapons[1].cost = mstw1.cost / 10; 

		// Mech Top Weapon
		weapons[2].weaponName = mstw2.weaponName; //Weapon Name
		weapons[2].damage = mstw2.damage;
		weapons[2].range = mstw2.range;

		weapons[2].ammoClipMax = mstw2.ammoClipMax;
		weapons[2].ammoCurrent = weapons[2].ammoClipMax * 100 ;
		weapons[2].fireTimer = mstw2.fireTimer; 
		weapons[2].fireRechargingTimer = mstw2.fireRechargingTimer; 
		weapons[2].sprite = mstw2.sprite; 
		weapons[2].bulletPlace = mstw2.bulletPlace;
		weapons[2].bullet = mstw2.bullet;
		weapons[2].weaponMesh = mstw2.weaponMesh;
		weapons[2].fireMesh = mstw2.fireMesh;
		weapons[2].soundNumber = mstw2.soundNumber; 
		
		weapons[2].cost = mstw2.cost / 10; 
		/// MECH PREFERENCES
		trLegs = currentMechLeg.transform; 
		trBody = currentMechBody.transform; 

		if (isMain) {
			Main.Instance.smoothFollow.SetSmoothFollowTarget(trBody, trBody, 0); 
		}
    }
    #endregion

    #region UPDATE UI
    /// <summary>
    /// Clamps health at zero, draws the local HUD bars and text, pushes health, armor and id to the
    /// copies every frame, then updates each weapon slot.
    /// </summary>
    private void UpdateStats() {
        if (health < 0) {
            health = 0; 
        }
        if (isMain) {
            imageIndicatorHealth.fillAmount = (health * 1f) / (healthMax * 1f); 
            imageIndicatorArmor.fillAmount = (armor * 1f) / (armorMax * 1f); 
            
            Main.Instance.txtHealth.text = health + "/" + healthMax; 
			Main.Instance.txtArmor.text = armor + "/" + armorMax;

            // local values send via official RPC with photon like inputs
            if (!isSingleMode) {
            	photonView.RPC("SendStats", PhotonTargets.Others, health, armor); 
            	photonView.RPC("SendPID", PhotonTargets.Others, playerId); 
            } 
        }

        // Runs for all mechs so weapon timers advance even without a HUD.
        for (int i = 0; i < weapons.Length; i++) {
            UpdateStatsWeapon(i); 
        }
    }

    private void AnimationUpdate() {
        // Animation speed is the length of the body-relative move; for h = 0.6, v = 0.8 the angle
        // is about 36.9 degrees, moveRight is 0.36 and moveForward 0.64, giving about 0.73.
        animSpeed = Mathf.Sqrt(moveRight * moveRight + moveForward * moveForward); 
        // The 0.2 dead zone picks run or idle; bots skip the clip choice because BotAI picks their
        // clips by distance.
        if (Mathf.Abs(h) > 0.2f || Mathf.Abs(v) > 0.2f) {
			anim.speed = animSpeed; 
            if (!isBot) {
                anim.Play("Base_Run"); 
            }
        } else {
            if (!isBot) {
                anim.Play("Base_Idle"); 
            }
        }
    }
    #endregion

    /// <summary>
    /// n must index Main.Instance.spawns.
    /// </summary>
    private void SetMechPositionAtSpawnPoint(int n) {
        transform.position = Main.Instance.spawns[n].position; 
    }

    #region AWAKE, START, UPDATE
    private void Awake() {
    	// Starts a 6 second spawn freeze and a 2 second dead timer, snapshots the objects tagged
    	// Player for Start to count, and resets the GBNHZP pref to 0.
    	freezeTimer = 6; 
		m_TransformView = GetComponent<PhotonTransformView>();
		deadTimer= 2; 
        playersAtAwake = GameObject.FindGameObjectsWithTag("Player");
        PlayerPrefs.SetInt("GBNHZP", 0); 
    }
    /// <summary>
    /// Assigns the id, places and names the mech, turns off the network components in single mode,
    /// builds the parts and announces the mech to other clients. UpdateMechView has to run before
    /// SetWeaponIcon, because it is what fills the weapon sprites.
    /// </summary>
    private void Start() {
        agent = GetComponent<UnityEngine.NavMeshAgent>();

        // With three tagged players found at wake, this picks spawn point 2.
        SetMechPositionAtSpawnPoint(playersAtAwake.Length-1); //0,1,2,3
        if (isSingleMode) {
            playerId = playersAtAwake.Length-1; //Set id by count of current players (local mode)        
            if (isMain) {
            	Main.Instance.playerId = playerId; //Set id by count of current players (local mode)        
            	} else {
            	Debug.Log("BOT ID: " + playerId);
            	}
        }
        
        if (!isSingleMode) {
            agent.enabled = false;
            if (isMain) {
                //Determine Player Id
                int[] takenIds = new int[4];
                // Picks the lowest of ids 0 to 3 not taken by the other players found at wake;
                // setting i to 100 ends the loop at the first free id. Every other player's id
                // must lie in 0 to 3 for the marking step to index takenIds.
                for (int i = 0; i < 4; i++) {
                    takenIds[i] = -1;
                }
                for (int i = 0; i < playersAtAwake.Length; i++) {
                    if (gameObject != playersAtAwake[i]) {
                        takenIds[playersAtAwake[i].GetComponent<PlayerController>().playerId] = 1;
                    }
                }
                for (int i = 0; i < 4; i++) {
                    if (takenIds[i] == -1) {
                        playerId = i; 
                        i = 100; 
                    }
                }
            }
        }

        if (isMain) {
            agent.enabled = false;
            mechName = PlayerPrefs.GetString("mechname"); 

            textMesh.gameObject.SetActive(false);
            Main.Instance.textID.text = "ID: " + photonView.viewID + "   NAME: " + mechName;

            Main.Instance.playerId = playerId;
            Main.Instance.bases[Main.Instance.playerId].SetActive(false);

            if (!isSingleMode) {
                photonView.RPC("SendName", PhotonTargets.Others, mechName, Main.Instance.gm.kills);
                photonView.RPC("SendPID", PhotonTargets.Others, playerId);
                photonView.RPC("SendSMP", PhotonTargets.Others, playerId);
            } else {
				GetComponent<MechLerp>().enabled = false;
				GetComponent<PhotonTransformView>().enabled = false;
				photonView.enabled = false;
            }

        } else {
            if (isSingleMode) {
                textMesh.text = mechName;
                textMeshBack.text = mechName;

				GetComponent<MechLerp>().enabled = false;
				GetComponent<PhotonTransformView>().enabled = false;
				photonView.enabled = false;
            }

            // Non-local mechs start far below the map until the spawn wait in Update moves them to
            // their spawn point.
            transform.position = new Vector3(0, -100, 0);
        } 
        UpdateMechView();
        
        // Find All Players and Find Targets for AI
        Main.Instance.FindAllPlayers();

        if (!isMain) {
            // Copies and bots turn their body twice as fast; speed stays 0 only until the spawn
            // wait's UpdateMechView2 reloads it from the legs part.
            turnSpeedBody *= 2;
            speed = 0;
        } else {
            for (int i = 0; i < weapons.Length; i++) {
                SetWeaponIcon(i); 
            }


            if (!isSingleMode) {
                photonView.RPC("SendPos", PhotonTargets.Others, transform.position);
            }
        }
        isAlive = true; 
        
    }

    /// <summary>
    /// Runs in two phases. During the freeze the mech is placed at its spawn point after one second
    /// and bots stand idle; when freezeTimer runs out the nav agent is enabled. After that come
    /// throttled RPCs, fall-out cleanup, and either the per-frame pipeline while alive or the dead
    /// state.
    /// </summary>
    private void Update() {
        if (freezeTimer > 0) {
        	if (spawnTimer < 1) {
        		spawnTimer+= Time.deltaTime; 
        		if (spawnTimer >=1) {
                    // By now playerId has been set by Start or SendPID, so the spawn point follows
                    // the id rather than the wake count.
                    SetMechPositionAtSpawnPoint(playerId); 
                    if (!isMain) {
						UpdateMechView2(); 
					} else {
						if (!isSingleMode) {
							photonView.RPC("SendPos", PhotonTargets.Others, transform.position);
						}
					} 
        		}
        	}
            freezeTimer -= Time.deltaTime;
            if (isBot) {
                if (agent.enabled) {
                    agent.SetDestination(transform.position);
                }
                anim.Play("Base_Idle");
                agent.speed = 0; 
            }

            if (freezeTimer <= 0) {
                // Enabled for every mech here, including those that had it turned off in Start.
                agent.enabled = true;
            }

        } else {
            // Copies of other human players rebroadcast their alive state every sixth frame.
            if (!isSingleMode && !isMain && !isBot) {
            	deathSendFrames++; 
            	if (deathSendFrames > 5) {
                	deathSendFrames = 0; 
                	photonView.RPC("SendDeath", PhotonTargets.Others, mechName, isAlive);
                }
            }
            if (transform.position.y < -30) {
                fallTimer+= Time.deltaTime; 
                if (fallTimer > 3) {
                    Destroy (gameObject); 
                }
            }

            nameSendFrames++; 
			if (nameSendFrames > 10) {
				nameSendFrames = 0;
				if (isMain) { 
					if (!isSingleMode) {
                		photonView.RPC("SendName", PhotonTargets.Others, mechName, Main.Instance.gm.kills);
            		}
				}                
            }

            if (isAlive) {
                positionSampleTimer+= Time.deltaTime; 
                if (positionSampleTimer > 0.2f) {
                    previousPosition = lastPosition; 
                    lastPosition = transform.position;
                    movedDistance = Vector3.Distance(lastPosition, previousPosition);
                    if (flame.activeSelf) {
                        flame.SetActive(false);
                    }
                }

                // With timeScale at 0 the input, movement, HUD, animation and bot logic all stop,
                // while the freeze and fall timers above still run.
                if (Time.timeScale > 0) {
                    InputUpdate();
                    TransformsUpdate();
                    UpdateStats();
                    AnimationUpdate();
                    BotAI();
                }
            } else {
                if (!flame.activeSelf) {
                    flame.SetActive(true);
                }
                anim.Play("Base_Idle");
                deadTimer-= Time.deltaTime;
                if (deadTimer < 0) {
                	deadTimer = 99999; 
                }
                // Revival needs health restored to exactly healthMax, as RespawnBot or a SendStats
                // from the owner does.
                if (health == healthMax) {
                    isAlive = true;
                    if (flame.activeSelf) {
                        flame.SetActive(false);
                    }
                }
            }
        }
    }
    #endregion

    #region BOT
    /// <summary>
    /// Bot only: every 2 to 9 seconds (integer Random.Range leaves out 10) picks a random other
    /// player to chase, turns the body toward the nearest other player each frame, stops within 8
    /// units and runs otherwise. Keys 1 to 3 respawn the bot with that id.
    /// </summary>
    private void BotAI() {
        if (isBot) {
            targetTimer -= Time.deltaTime;
            if (targetTimer < 0) {
                targetTimer = UnityEngine.Random.Range(2, 10);

                numOfTargetPlayer = UnityEngine.Random.Range(0, Main.Instance.trPlayers.Length);
                // Landing on itself moves to the next index, wrapping to 0; with two players this
                // always gives the other one.
                if (gameObject == Main.Instance.trPlayers[numOfTargetPlayer].gameObject) {
                    numOfTargetPlayer++;
                    if (numOfTargetPlayer == Main.Instance.trPlayers.Length) {
                        numOfTargetPlayer = 0;
                    }
                }
                targetTransform = Main.Instance.trPlayers[numOfTargetPlayer];


                if (agent.enabled) {
                    agent.SetDestination(targetTransform.position); 
                }
            }

            // 9999 stands for no player found; a player farther away than that is never picked.
            minDist = 9999; //NEW MECHANIC FOR BOT TURN
            for (int i = 0; i < Main.Instance.trPlayers.Length; i++) {
                if (Main.Instance.trPlayers[i] != null) {
                    if (gameObject != Main.Instance.trPlayers[i].gameObject) {
                        curDist = Vector3.Distance(transform.position, Main.Instance.trPlayers[i].position);
                        if (curDist < minDist) {
                            targetBodyTransform = Main.Instance.trPlayers[i];
                            minDist = curDist;
                        }
                    }
                }
            }
            trBody.LookAt(targetBodyTransform);
            ///// ENDNEW MECHANIC FOR BOT TURN

            if (targetTransform == null) {
                // Fallback when the chosen target is gone; it needs an object named Player(Clone)
                // in the scene.
                targetTransform = GameObject.Find("Player(Clone)").transform;
            }
            if (agent.enabled) {
                agent.destination = targetTransform.position;
            }
            
            // Within 8 units the bot stops and idles, while InputUpdate keeps its weapons firing.
            if (Vector3.Distance(transform.position, targetTransform.position) < 8) {
                anim.Play("Base_Idle");
                agent.speed = 0; 
            } else {
                anim.Play("Base_Run");
                agent.speed = speed; 
            }


            if (Input.GetKeyDown(KeyCode.Alpha1) && playerId == 1) {
                RespawnBot();
            } else {
                if (Input.GetKeyDown(KeyCode.Alpha2) && playerId == 2) {
                    RespawnBot();
                } else {
                    if (Input.GetKeyDown(KeyCode.Alpha3) && playerId == 3) {
                        RespawnBot();
                    }
                }
            }
        }
    }
    #endregion
   
    #region FUNCTIONS
    /// <summary>
    /// Applies a hit. The raw damage is divided by bonus/5 + 1 and one is added: damage 20 with
    /// bonus 5 gives 1 + 20/2 = 11. With armor left, health loses 11/4 + 1 = 3 and armor 11;
    /// without armor, health loses the full 11. On death it reports the kill, ends the round for
    /// the local player, and in single mode credits the killer and respawns a bot.
    /// </summary>
    private void Damage(int damage, string killerName) {
        if (isAlive) {
            if (isMain) {
            	Main.Instance.smoothFollow.StartNoise(0.05f); 
            }
            dmg = (int) (1 + damage / (bonus/5+1)); 
            if (armor > 0) {
                health -= dmg/4+1;
                armor -= dmg; 
                if (armor <= 0) {
                    armor = 0;
                }
            } else {
                armor = 0; 
                health -= dmg; 
            }

            if (health <= 0) {
                health = 0;
                Debug.Log("<color=red>" + killerName + " kill " + mechName + "</color>");

                if (isSingleMode) {
                    Main.Instance.textStatusBar.text = killerName + " kill " + mechName;
                    Main.Instance.textStatusBar.gameObject.SetActive(true);
                } else {
                    if (isMain) {
                        imageIndicatorHealth.fillAmount = 0;
                        photonView.RPC("SendStats", PhotonTargets.Others, health, armor);
                    }
                }

                isAlive = false;

                if (!isSingleMode && !isMain && !isBot) {
                    photonView.RPC("SendDeath", PhotonTargets.Others, mechName, isAlive);
                }


                if (isMain) {
                    Main.Instance.txtXpOnCurrentBattle.text = "+" + (Main.Instance.gm.xp-Main.Instance.gm.xpOnStart); 
                    Main.Instance.txtScoresOnCurrentBattle.text = "+" + (Main.Instance.gm.scores-Main.Instance.gm.scoresOnStart); 
                    Main.Instance.txtKills.text = Main.Instance.gm.kills.ToString();
                    Main.Instance.textBonusXP.gameObject.SetActive(true);
                    Main.Instance.textBonusXP.text = killerName + " kill " + mechName;
                    if (isSingleMode) {
                        // The killer is found by name among trPlayers; setting i to 100 stops at
                        // the first match.
                        for (int i = 0; i < Main.Instance.trPlayers.Length; i++) {
                            if (Main.Instance.trPlayers[i].GetComponent<PlayerController>().mechName == killerName) {
                                Main.Instance.trPlayers[i].GetComponent<PlayerController>().localKills++;
                                i = 100;
                            }
                        }
                    }

                    Main.Instance.gm.Lose();
                    // Logs a Lose event with this round's kills, xp and gold through
                    // LANRIDORFlurry.Instance.
                    LANRIDORFlurry.Instance.pSetEventKeyVal("Lose", "Kills=" + localKills + ", xp=" + Main.Instance.gm.xp + ", gold=" + Main.Instance.gm.scores); 

                    // Flips the GBNHZ pref between 0 and 1, so GBNHZshow.ShowNow runs only on
                    // losses where the pref was 0.
                    if (PlayerPrefs.GetInt("GBNHZ") == 0) {
                        PlayerPrefs.SetInt("GBNHZ", 1);
                        GameObject.Find("GBNHZshow").GetComponent<GBNHZshow>().ShowNow();
                    } else {
                        PlayerPrefs.SetInt("GBNHZ", 0);
                    }

                    // Both on-screen joysticks are reset so no stick input stays held after the
                    // loss.
                    GameObject.Find("MobileJoystickLeft").GetComponent<Joystick>().Reset();
                    GameObject.Find("MobileJoystickRight").GetComponent<Joystick>().Reset();
                } else {
                    if (isSingleMode) {
                        for (int i = 0; i < Main.Instance.trPlayers.Length; i++) {
                            if (Main.Instance.trPlayers[i].GetComponent<PlayerController>().mechName == killerName) {
                                // Slot 0 of trPlayers is treated as the local player: its kill
                                // raises gm kills, adds 40 scores and bumps the stored kills pref;
                                // other killers only gain localKills.
                                if (i == 0) {
                                    Main.Instance.gm.kills++;
                                    Main.Instance.gm.scores += 40;
                                    Main.Instance.trPlayers[i].GetComponent<PlayerController>().localKills++;
                                    PlayerPrefs.SetInt("kills", PlayerPrefs.GetInt("kills") + 1); 
                                } else {
                                    Main.Instance.trPlayers[i].GetComponent<PlayerController>().localKills++;
                                }
                                i = 100;
                            }
                        }

                        RespawnBot();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Puts the mech back at its spawn point with full health and armor and a 3 second freeze; used
    /// for bots on death and by the debug keys.
    /// </summary>
    private void RespawnBot() {
        flame.SetActive(false);
        transform.position = Main.Instance.spawns[playerId].transform.position; 
        freezeTimer = 3;
        isAlive = true;
        health = healthMax;
        armor = armorMax;
        fx.SetActive(true);
    }

    
    /// <summary>
    /// Handles bullet hits. On a non-local mech, only bullets carrying Main.Instance.plc's id go
    /// through the network branch, which sends SendStatsByNum and predicts a kill from current
    /// health; in single mode the hit is applied here with Damage. On the local mech, bot bullets
    /// apply Damage in single mode, and bullets fired by other mechs are destroyed.
    /// </summary>
    private void OnTriggerEnter(Collider col) {
        if (!isMain) {
            if (isAlive) {
                if (col.CompareTag("Bullet")) {
                    bullet = col.GetComponent<Bullet>(); 
                    if (bullet.numMechOwner == Main.Instance.plc.playerId) {

                        if (!isSingleMode) {
                            photonView.RPC("SendStatsByNum", PhotonTargets.Others, bullet.damage, photonView.viewID, Main.Instance.goPlayers[bullet.numMechOwner].GetComponent<PlayerController>().mechName);

                            // Predicts the kill before the owner applies it: with health 15 and
                            // bullet damage 20, 15 - 20 <= 0 counts as a kill, although Damage on
                            // the owner reduces the loss with bonus and armor.
                            if (health-bullet.damage <= 0) {
                                string killerName = Main.Instance.goPlayers[bullet.numMechOwner].GetComponent<PlayerController>().mechName; 
                                Debug.Log("<color=green>Send bonus: " + killerName + " +20");

                                // Only the client whose own player fired the bullet awards the 40
                                // XP, 40 scores and the kill.
                                if (Main.Instance.plc.mechName == killerName) {
                                    Main.Instance.gm.xp += 40;
                                    Main.Instance.textBonusXP.text = "+40 XP";
                                    Main.Instance.goTextBonusXP.SetActive(true); 
                                    Main.Instance.gm.scores += 40;

                                    Main.Instance.textStatusBar.text = Main.Instance.goPlayers[bullet.numMechOwner].GetComponent<PlayerController>().mechName + " +40"; 
                                    Main.Instance.textStatusBar.gameObject.SetActive(true); 
                                    
                                    //UPD STATS
                                    Debug.Log("<color=green>" + killerName + " kill " + mechName + "</color>");
                                     PlayerPrefs.SetInt("kills", PlayerPrefs.GetInt("kills") + 1); 
                                     Main.Instance.plc.localKills++; 
                                     Main.Instance.gm.kills = Main.Instance.plc.localKills; 
                                    //UPD STATS
                                }

                                isAlive = false; 
                                if (!isSingleMode && !isMain && !isBot) {
                                    photonView.RPC("SendDeath", PhotonTargets.Others, mechName, isAlive);
                                }

                                h = 0; v = 0; h2 = 0; v2 = 0; 
                            } else {
                                Main.Instance.gm.xp +=1; 
                            }
                        } else {
                        	// Single mode: a hit from owner 0 gives 1 XP, or the 40 XP kill reward
                        	// if health is already at zero; health here is read before the Damage
                        	// call further down applies this bullet.
                        	if (bullet.numMechOwner == 0) { //only main mech player can send damage to bots with live > 0 
                        		if (health <= 0) {
	                                Main.Instance.gm.xp += 40;
	                                Main.Instance.textBonusXP.text = "+40 XP";
	                                Main.Instance.goTextBonusXP.SetActive(true); 
	                                Main.Instance.gm.scores += 40;

	                                Main.Instance.gm.kills++; 
	                                Main.Instance.textStatusBar.text = Main.Instance.goPlayers[bullet.numMechOwner].GetComponent<PlayerController>().mechName + " kill " + mechName;
	                                Main.Instance.textStatusBar.gameObject.SetActive(true); 

	                                isAlive = false; 
	                                if (!isSingleMode && !isMain && !isBot) {
	                                    photonView.RPC("SendDeath", PhotonTargets.Others, mechName, isAlive);
	                                }
	                            } else {
	                                Main.Instance.gm.xp +=1; 
	                            }
                        	}
                        }
                       
                        Destroy(col.gameObject);
                    }
                    if (isSingleMode) {
                        if (playerId != bullet.numMechOwner) {
                            // Applies the hit in single mode, naming the shooter from goPlayers
                            // for the kill message and credit.
                            Damage(bullet.damage,  Main.Instance.goPlayers[bullet.numMechOwner].GetComponent<PlayerController>().mechName);
                        }
                    }

                    //Check and destroy prefab clone with weapon ammo
                        if (playerId != bullet.numMechOwner) {
                            // A mech never destroys its own bullets, so they pass through its own
                            // trigger.
                            Destroy(col.gameObject);
                        }
                }
            }
        } else {
            if (col.CompareTag("Bullet")) {
                bullet = col.GetComponent<Bullet>();
                // Bullets from bots (owner id above 0) hurt the local player only in single mode.
                if (isSingleMode && bullet.numMechOwner > 0) {
                    if (isAlive) {
                        bullet = col.GetComponent<Bullet>(); 
                        Damage(bullet.damage, Main.Instance.goPlayers[bullet.numMechOwner].GetComponent<PlayerController>().mechName);

                        if (health <= 0) {
                            Debug.Log("<color=red>" + Main.Instance.goPlayers[bullet.numMechOwner].GetComponent<PlayerController>().mechName + " kill " + mechName + "</color>"); 
                            isAlive = false; 
                            if (!isSingleMode && !isMain && !isBot) {
                                photonView.RPC("SendDeath", PhotonTargets.Others, mechName, isAlive);
                            }
                        }

                    }
                    Destroy(col.gameObject);
                }
                // Outside single mode the local mech's own health is changed only through
                // SendStatsByNum from other clients, so here the bullet is only removed.
                if (!isSingleMode && bullet.numMechOwner != playerId) {
                    Destroy(col.gameObject);
                }
                    
                //Check and destroy prefab clone with weapon ammo
                        if (playerId != bullet.numMechOwner) {
                            Destroy(col.gameObject);
                        }
            }
        }
    }
    #endregion
}
