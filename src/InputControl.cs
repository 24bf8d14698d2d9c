/*
 * Gathers per-frame player input for a first-person controller and walks the player along a
 * NavMesh path toward destination points. Update, while the player is not restarting, first calls
 * CharacterMove, which turns the agent's desired velocity into local movement values. It then adds
 * those to stick input to form moveX and moveY, and reads look, fire and weapon-select buttons
 * into public flags that other components poll. UI callbacks toggle zoom, crouch, prone and
 * weapon-select flags. Awake builds the selectable gun list from PlayerPrefs status strings, and
 * GetNextGunNumber cycles through that list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.CrossPlatformInput;

public class InputControl : MonoBehaviour
{
	FPSPlayer FPSPlayerComponent;
	private FPSRigidBodyWalker ref_FPSRigidBody;

	[HideInInspector]
	public bool fireHold, firePress, reloadPress, fireModePress, jumpHold, jumpPress, crouchHold, proneHold, sprintHold, zoomHold, zoomPress, leanLeftHold, leanRightHold, useHold, usePress, usePressUp;
	[HideInInspector]
	public bool toggleCameraHold, toggleCameraDown, grenadeHold, deadzonePress, meleePress, flashlightPress, holsterPress, dropPress, bulletTimePress, moveHold, movePress, throwHold,helpPress,menuPress,pausePress;
    [HideInInspector]
	public bool selectNextPress, selectPrevPress, selectGrenPress;
	/// <summary>
	/// Unlike the flags above, these are visible in the Inspector; ChangeWeapon sets at most one of
	/// them true at a time.
	/// </summary>
	public bool selectWeap1Press, selectWeap2Press, selectWeap3Press, selectWeap4Press, selectWeap5Press, selectWeap6Press, selectWeap7Press, selectWeap8Press, selectWeap9Press, selectWeap0Press;
	[HideInInspector]
	public float mouseWheel;

	[HideInInspector]
	public bool leftHold,rightHold,forwardHold,backHold;
	[HideInInspector]
	public float moveXButton,moveYButton;

	[HideInInspector]
	public float deadzone = 0.25f;

	Vector2 moveInput;
	Vector2 lookInput;

	[HideInInspector]
	public float moveX;
	[HideInInspector]
	public float moveY;
	[HideInInspector]
	public float lookX;
	[HideInInspector]
	public float lookY;

	[HideInInspector]
	public bool xboxDpadLeftHold,xboxDpadRightHold,xboxDpadUpHold,xboxDpadDownHold,xboxDpadLeftPress,xboxDpadRightPress,xboxDpadUpPress,xboxDpadDownPress;

	bool xbdpLstate;
	bool xbdpRstate;
	bool xbdpUstate;
	bool xbdpDstate;

	public CameraControl cameraconroller;
	public List<WeaponBehavior> Guns;
	public List<WeaponBehavior> Sniper;
	public GameObject WeaponSwitcherButton;
    public int activeGunIndex;
	int sniperGunNo = -1;
	public string CurrentGunName = "non";
	public NavMeshAgent navMeshAgent;
	Transform DestPoint;
	public AudioClip[] MovingSound;
	AudioSource audioSource;
	public GameObject thisObject;
	/// <summary>
	/// Last destination passed to SetPlayerDest, kept so a repeated request for the same point is
	/// ignored.
	/// </summary>
	Transform tempTransform;
	[HideInInspector]
	public bool changePoint;

	/// <summary>
	/// Six weapon status keys are written as purchased before the loop runs. As a result, every gun
	/// in Guns named after one of those keys passes the check and is appended to Sniper. Sprinting
	/// starts on and zoom starts off.
	/// </summary>
	private void Awake()
	{
		thisObject = gameObject;
		audioSource = thisObject.AddComponent<AudioSource>();

		FPSPlayerComponent = GetComponent<FPSPlayer>();
		ref_FPSRigidBody = GetComponent<FPSRigidBodyWalker>();
		if(cameraconroller == null)
		{
			cameraconroller = FindObjectOfType<CameraControl>();
		}
		navMeshAgent = GetComponent<NavMeshAgent>();
		PlayerPrefs.SetString("M1911_status","purchased");
		PlayerPrefs.SetString("MP5_status","purchased");
		PlayerPrefs.SetString("M4_status","purchased");
		PlayerPrefs.SetString("Shotgun_status","purchased");
		PlayerPrefs.SetString("Sniper_status","purchased");
		PlayerPrefs.SetString("RPG_status","purchased");

		PlayerPrefs.SetString("Sniper_CurrentGunName","MK 11");
		for(int i = 0;i < Guns.Count;i++)
		{
			if(PlayerPrefs.GetString(Guns[i].gameObject.name + "_status").Equals("purchased")|| PlayerPrefs.GetString(Guns[i].gameObject.name + "_status").Equals("equiped"))
			{
				Sniper.Add(Guns[i]);
			}
		}
		UpdateGunIndex();
		zoomHold = false;
		sprintHold = true;
	}
    /// <summary>
    /// Finds the gun whose name equals the stored Rifle_CurrentGunName. If no gun matches,
    /// CurrentGunName and activeGunIndex keep their earlier values. If several match, the last one
    /// wins.
    /// </summary>
    public void UpdateGunIndex(){
		for(int i = 0;i < Sniper.Count;i++)
		{
			if(PlayerPrefs.GetString("Rifle_CurrentGunName").Equals(Sniper[i].gameObject.name)) {
				CurrentGunName = Sniper[i].gameObject.name;
				print("CurrentGunName" + CurrentGunName);
				print("GunIndex" + i);
				activeGunIndex = i;
			}
		}
	}
	/// <summary>
	/// Levels 0, 1, 3, 4 and 5 drop any gun named RPG from Sniper; every other level keeps it. The
	/// loops iterate over a ToArray copy so that removing from the list does not break the
	/// enumeration.
	/// </summary>
	public void SetWeaponWithLevel(int levelNo){
		switch(levelNo){
			case 0:
			foreach (WeaponBehavior item in Sniper.ToArray())
            {
				if(item.gameObject.name.Equals("RPG")){
					Sniper.Remove(item);
				}
            }
			break;
			case 1:
			foreach (WeaponBehavior item in Sniper.ToArray())
            {
				if(item.gameObject.name.Equals("RPG")){
					Sniper.Remove(item);
				}
            }
			break;
			case 2:
			break;
			case 3:
			foreach (WeaponBehavior item in Sniper.ToArray())
            {
				if(item.gameObject.name.Equals("RPG")){
					Sniper.Remove(item);
				}
            }
			break;
			case 4:
			foreach (WeaponBehavior item in Sniper.ToArray())
            {
				if(item.gameObject.name.Equals("RPG")){
					Sniper.Remove(item);
				}
            }
			break;
			case 5:
			foreach (WeaponBehavior item in Sniper.ToArray())
            {
				if(item.gameObject.name.Equals("RPG")){
					Sniper.Remove(item);
				}
            }
			break;
			case 6:
			break;
			case 7:
			break;
			case 8:
			break;
			case 9:
			break;
			default:
			break;
		}
	}
	public string GetGunName()
	{
		return CurrentGunName;
	}
	/// <summary>
	/// Same lookup as UpdateGunIndex, but it returns -1 when no gun matches.
	/// </summary>
	int CurrentGunNo(){
		int gunNo = -1;
		 for(int i = 0;i < Sniper.Count;i++) {
			if(PlayerPrefs.GetString("Rifle_CurrentGunName").Equals(Sniper[i].gameObject.name)){
				gunNo = i;
			}
		}
		return gunNo;
	}
    /// <summary>
    /// Advances and wraps the index. With three guns, index 2 becomes 3 and wraps to 0. Sniper must
    /// hold at least one gun, or the lookup below fails.
    /// </summary>
    public string GetNextGunNumber() {
		activeGunIndex++;
		if(activeGunIndex > Sniper.Count - 1) {
			activeGunIndex = 0;
		}
		print("Number" + activeGunIndex);
		CurrentGunName = Sniper[activeGunIndex].gameObject.name;
		return CurrentGunName;
	}

	/// <summary>
	/// Starts travel to a new point. It cancels zoom and plays one random clip from MovingSound,
	/// which must not be empty, before resuming the agent and setting its destination.
	/// </summary>
	public void SetPlayerDest(Transform point)
	{
		if(point.Equals(tempTransform)) {
			return;
		}
		tempTransform = point;
		changePoint = true;
		if(zoomHold) {
			zoomHold = false;
		}
		int i = Random.Range(0, MovingSound.Length);
		audioSource.PlayOneShot(MovingSound[i]);
		navMeshAgent.Resume();
		DestPoint = point;
		navMeshAgent.SetDestination(DestPoint.position);
	}
	
	/// <summary>
	/// Called once per frame from Update.
	/// </summary>
	public void CharacterMove()
	{
		if(changePoint)
		{	
			// While more than 1 unit remains, the desired velocity is converted into player-local
			// space: x drives strafing and z drives forward motion. For example, a desired
			// velocity of 3 straight ahead becomes moveYButton 3 and moveXButton 0.
			if(navMeshAgent.remainingDistance > 1f)
			{
				ref_FPSRigidBody.sprintActive = true;
				Vector3 velocity = navMeshAgent.desiredVelocity;
				velocity = transform.InverseTransformDirection(velocity);
				moveXButton = velocity.x;
				moveYButton = velocity.z;
				lookX  = velocity.x;
				lookY = velocity.y;
			}
			else
			{
				// On arrival, movement is zeroed and the agent stopped. In level 0 only,
				// GamePlayController is told the current step. Clearing changePoint then hands
				// look control back to the touch axes.
				moveXButton = 0;
				moveYButton = 0;
				navMeshAgent.Stop();
				KS_GamePlayController controller = FindObjectOfType<KS_GamePlayController>();
				if(controller) {
					if(controller.currentLevel.Equals(0)) {
						GamePlayController gamePlayController = FindObjectOfType<GamePlayController>();
						if(gamePlayController) {
							gamePlayController.LevelOneIntro(controller.CurrentStep);
						}
					}
				}
				changePoint = false;
			}
		}
		else
		{
			// When no destination is pending, the agent is stopped every frame, provided it is
			// enabled.
			if(navMeshAgent.enabled)
				navMeshAgent.Stop();
		}
	}
	private void Update()
	{
		// Nothing is read when FPSPlayer is missing or while the player is restarting, so every
		// flag keeps its last value.
		if(FPSPlayerComponent)
		{
			if(FPSPlayerComponent.restarting == false)
			{
				CharacterMove();
				moveX = moveXButton + moveInput.x;
				moveY = moveYButton + moveInput.y;
				// During automatic travel, look is not overwritten, so the values CharacterMove
				// set stay in place.
				if(!changePoint) {
					lookX = ETCInput.GetAxis("Mouse X") + AccelerateInput(lookInput.x);
					lookY = ETCInput.GetAxis("Mouse Y") + AccelerateInput(lookInput.y);
				}
				if(CrossPlatformInputManager.GetButton("Fire"))
				{
					fireHold = true;
				}
				else
				{
					fireHold = false;
				}
				// True only on the frame the button goes down, whereas fireHold stays true while
				// the button is held.
				firePress = CrossPlatformInputManager.GetButtonDown("Fire");
				mouseWheel = Input.GetAxis("Mouse Scroll Wheel");
				selectNextPress = Input.GetButtonDown("Select Next Weapon");
				selectPrevPress = Input.GetButtonDown("Select Previous Weapon");
				selectGrenPress = Input.GetButtonDown("Select Next Grenade");
			}
		}
		else
		{
		}
	}
	
	public void Zooming()
	{
		if(!FPSPlayerComponent.IronsightsComponent.reloading && !isThirdPerson) {
			zoomHold = !zoomHold;
		}
	}

	public GameObject ZoomImage;
	public GameObject[] ScopeObject;
	public WeaponBehavior ref_WeaponBehavior;
	public Camera WeaponCamera;

	float StoreFarFlipView;


	bool isThirdPerson;
	public void SwitchZoom()
	{
	}

	int isZoom = 1;

	public void ToggleZoom()
	{
	}
	/// <summary>
	/// Each Update overwrites selectNextPress from the input axis. A value set here therefore lasts
	/// only until the next Update.
	/// </summary>
	public void SwithcWeapon(bool check)
	{
		Debug.Log("Switch = " + check);
		selectNextPress = check;
	}
	public void GernadeFire(bool Fire){
		grenadeHold = Fire;
	}
	/// <summary>
	/// Holds proneHold true for half a second. Stopping the coroutine by name first restarts the
	/// timer when the button is tapped again.
	/// </summary>
	public void Prone()
	{
		proneHold = true;
		StopCoroutine("changeState");
		StartCoroutine("changeState");
	}
	IEnumerator changeState() {
		yield return new WaitForSeconds(.5f);
		proneHold = false;
	}
	public void CrouchAction(){
		if(crouchHold) {
			crouchHold = false;
		} else {
			crouchHold = true;
		}
	}

	/// <summary>
	/// All selection flags are cleared first. Indices 1 to 9 then set the matching flag, and any
	/// other index leaves every flag false.
	/// </summary>
	public void ChangeWeapon(int index)
	{
		RemoveAllWeapons();
		if(index == 1){
			selectWeap1Press = true;
		} else if(index == 2) {
			selectWeap2Press = true;
		} else if(index == 3) {
			selectWeap3Press = true;
		} else if(index == 4) {
			selectWeap4Press = true;
		} else if(index == 5) {
			selectWeap5Press = true;
		} else if(index == 6) {
			selectWeap6Press = true;
		} else if(index == 7) {
			selectWeap7Press = true;
		} else if(index == 8) {
			selectWeap8Press = true;
		} else if(index == 9) {
			selectWeap9Press = true;
		}
	}
	public void RemoveAllWeapons(){
		selectWeap1Press = false;
		selectWeap2Press = false;
		selectWeap3Press = false;
		selectWeap4Press = false;
		selectWeap5Press = false;
		selectWeap6Press = false;
		selectWeap7Press = false;
		selectWeap8Press = false;
		selectWeap9Press = false;
		selectWeap0Press = false;
	}

	/// <summary>
	/// Nothing in this class clears forwardHold or sprintHold after this call.
	/// </summary>
	public void MoveFarward()
	{
		Debug.Log("Move MFr Move");
		forwardHold = true;
		sprintHold = true;
	}

	/// <summary>
	/// Gives a quadratic response that keeps the sign and is scaled by frame time: 0.25 × input ×
	/// |input| × 4 reduces to input × |input|, then it is multiplied by smoothDeltaTime × 60. At 60
	/// fps, an input of 0.5 gives 0.25 and -0.5 gives -0.25.
	/// </summary>
	float AccelerateInput(float input) {
		float output = 0.25f * input * (Mathf.Abs(input) * 4) * Time.smoothDeltaTime * 60;
		return output;
	}
}
