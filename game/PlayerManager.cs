/*
 * Central hub for the player object. It caches the player's input, animation, gun and movement
 * components and its PlayMaker FSMs, and exposes them as properties for other scripts. Awake looks
 * up the effects pool, binds the Covered and HealthPoints FSM variables and subscribes to Spine
 * animation events, which Event routes to dust, sound, exchange and respawn handlers. After
 * ActivateMouseCrosshair has created the crosshair, LateUpdate makes it follow the cursor, and the
 * crosshair methods show or hide it depending on the last input source.
 */
using UnityEngine;
using Spine;
using HutongGames.PlayMaker;
using PathologicalGames;
using DG.Tweening;
using DarkTonic.MasterAudio;
using InControl;

/// <summary>
/// Unity adds these three components along with this script, so SetComponents finds them;
/// PlayerDirectionChecker and PlayerGunManager are not required and may be null.
/// </summary>
[RequireComponent(typeof(PlayerInput))]
[RequireComponent(typeof(PlayerAnimator))]
[RequireComponent(typeof(RaycastCharacterController2D))]
public class PlayerManager : MonoBehaviour {

	/* Public Inspector Editor Variables */
	public string PoolName;
	/// <summary>
	/// Position and rotation source for the footstep, dust and respawn effects.
	/// </summary>
	public Transform Root;
	public GameObject MouseCrosshairPrefab;
	/// <summary>
	/// Offset in screen pixels added to the cursor's y before it is converted to world space.
	/// </summary>
	public float MouseCrosshairOffSetY;
	/// <summary>
	/// Lerp factor per LateUpdate: 0.5 closes half of the remaining gap each frame, and 1 snaps
	/// straight to the cursor.
	/// </summary>
	public float MouseSensitivity = 0.5f;

	/* Private Variables */
	private GameManager gameManager;

	// Pool
	private SpawnPool pool;
	
	// Components
	private GameObject playerFocus;
	private PlayerInput playerInput;
	private PlayerAnimator playerAnimator;
	private PlayerDirectionChecker directionChecker;
	private PlayerGunManager gunManager;
	private RaycastCharacterController2D controller;
	private SkeletonAnimation skeleton;
	
	// Player's state
	private string state;
	private string reloadingState;

	// Flags
	private bool flippedAim;
	private bool isDashWithGun;
	private bool isDeath;

	// Movement
	private float normalSpeed;
	private float slideSpeed;
	
	// Bullets
	private GameObject explosiveBullet;

	// Mouse Crosshair
	private SkeletonAnimation mouseCrosshair;

	// Playmaker
	private PlayMakerFSM mainFSM;
	private PlayMakerFSM healthFSM;
	private PlayMakerFSM laserDotFSM;
	/// <summary>
	/// These starting values are replaced in SetPlaymaker by the FSMs' own variables, so reads and
	/// writes through them reach the FSMs.
	/// </summary>
	private FsmBool covered = false;
	private FsmInt health = 100;

	void Awake () {
		gameManager = GameManager.Instance;
		
		// Pool
		PoolManager.Pools.TryGetValue(PoolName, out pool);
		
		// State
		state = "Idle";
		
		SetComponents ();
		SetPlaymaker ();
		
		// Needs SetComponents first, because skeleton is found there; Spine then calls Event for
		// each animation event on this skeleton.
		skeleton.state.Event += Event;
		normalSpeed = controller.movement.runSpeed;
		// Slide speed is fixed at twice the controller's run speed as it is at Awake, for example
		// run 6 gives slide 12.
		slideSpeed = controller.movement.runSpeed * 2.0f;
	}

	void LateUpdate() 
	{
		if(mouseCrosshair != null) 
		{
			var convertedInput = Input.mousePosition;
			convertedInput.y += MouseCrosshairOffSetY;
			// ScreenToWorldPoint needs a depth; z 50 puts the point 50 units in front of the main
			// camera.
			convertedInput.z = 50f;
			var mouseAt = Camera.main.ScreenToWorldPoint(convertedInput);
			
			mouseCrosshair.transform.position = Vector3.Lerp(mouseCrosshair.transform.position, mouseAt, MouseSensitivity);
		}
	}

	void SetComponents () {
		// Found by name across the scene; it is null when no object is called PlayerFocus.
		playerFocus = GameObject.Find("PlayerFocus");
		playerInput = GetComponent<PlayerInput>();
		playerAnimator = GetComponent<PlayerAnimator>();
		directionChecker = GetComponent<PlayerDirectionChecker>();
		gunManager = GetComponent<PlayerGunManager>();
		controller = GetComponent<RaycastCharacterController2D>();
		skeleton = GetComponentInChildren<SkeletonAnimation>();
	}

	void SetPlaymaker () {
		mainFSM = PlayMakerFSM.FindFsmOnGameObject(gameObject, "Main");
		healthFSM = PlayMakerFSM.FindFsmOnGameObject(gameObject, "Health"); 
		
		covered = mainFSM.FsmVariables.FindFsmBool("Covered");
		health = healthFSM.FsmVariables.FindFsmInt("HealthPoints");
	}

	/// <summary>
	/// Handles Spine animation events; names not listed here are ignored.
	/// </summary>
	public void Event (Spine.AnimationState state, int trackIndex, Spine.Event e) {
		if(e.Data.Name.Equals("dust_step"))
			CreateFootstepDustFX();
		
		else if(e.Data.Name.Equals("dust_step_walking"))
			CreateFootstepWalkDustFX();
		
		else if(e.Data.Name.Equals("respiration"))
			CreateRespirationSound();
		
		else if(e.Data.Name.Equals("playerexchange"))
			CreatePlayerExchange();
		
		else if(e.Data.Name.Equals("respawn_particles_02"))
			CreateRespawnParticles02();
	}
	
	public virtual void Die ()
	{
		// Only destroys the GameObject; the death flag is set separately by PlayerDead.
		Destroy(this.gameObject);
	}

	public void PlayerDead ()
	{
		// Sets the death flag on GameManager before asking the game director to end the game.
		gameManager.PlayerIsDead = true;
		GameManager.Instance.MainGameDirector.GameOver();
	}

	public void PlayerRespawnFromStatue () 
	{
		gameManager.PlayerIsDead = false;
		// Clears the death flag and puts the game back into Play state.
		gameManager.GameState = Structs.GameState.Play;
	}
	
	public void SetHealthToZero ()
	{
		MasterAudio.StopBus("MUSIC");
		// Tweens HealthPoints from its current value down to 0 over 0.3 seconds instead of setting
		// it at once.
		DOTween.To(()=> health.Value, x=> health.Value = x, 0, 0.3f).SetEase(Ease.Linear).SetAutoKill(true);
	}

	#region Assets Manipulation
	
	public void ActivateGunSprite(bool activate)
	{
		if (activate)
			skeleton.skeleton.SetAttachment("gun_complete", "parts/gun_complete");
		else
			skeleton.skeleton.SetAttachment("gun_complete", null);
	}
	
	public void HideGunAferTakeOffWeapon()
	{
		// Puts the full gun sprite back, empties the aiming barrel slot and restores the back
		// hand.
		skeleton.skeleton.SetAttachment("gun_complete", "parts/gun_complete");
		skeleton.skeleton.SetAttachment("aiming_barrel_part", null);
		skeleton.skeleton.SetAttachment("hand_back", "parts/hand_back");
	}
	
	#endregion

	#region Slide Animation's Events

	public void DoFreeJump() 
	{
		playerInput.freeJump = true;
	}

	#endregion

	#region Explosive Bullet

	public void SetExplosiveBullet (GameObject explosiveBullet) 
	{
		this.explosiveBullet = explosiveBullet;
	}
	
	public void ResetExplosiveBullet()
	{
		this.explosiveBullet = null;
	}

	#endregion

	#region Mouse Crosshair

	public void ActivateMouseCrosshair () 
	{
		// Device or unknown-device bindings (InControl's gamepad-type sources) hide the crosshair;
		// any other last input creates or shows it.
		if(gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.DeviceBindingSource 
		   || gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.UnknownDeviceBindingSource)
		{
			if(mouseCrosshair != null)
				mouseCrosshair.gameObject.SetActive(false);
		}
		else
		{	
			// Created once on first use and reused; later calls only show it again.
			if(mouseCrosshair == null) 
			{
				var convertedInput = Input.mousePosition;
				convertedInput.z = 50f;
				var mouseAt = Camera.main.ScreenToWorldPoint(convertedInput);
				
				GameObject instance = Instantiate(MouseCrosshairPrefab, mouseAt, Quaternion.identity) as GameObject;
				
				if(instance != null) 
					mouseCrosshair = instance.GetComponent<SkeletonAnimation>();
			}
			
			if(!mouseCrosshair.gameObject.activeSelf)
				mouseCrosshair.gameObject.SetActive(true);

			// Plays the unholster transition and then loops mc_idle, unless the crosshair is
			// already idle or shooting; track 1, which the shooting animation uses, is cleared
			// first.
			if(mouseCrosshair != null && !mouseCrosshair.AnimationName.Equals("mc_idle") && !mouseCrosshair.AnimationName.Equals("mc_shooting")) 
			{
				mouseCrosshair.state.ClearTrack(1);

				mouseCrosshair.state.SetAnimation (0, "mc_holstered_to_normal", false);
				mouseCrosshair.state.AddAnimation (0, "mc_idle", true, 0f);
			}
		}	
	}

	public void DeactivateMouseCrosshair () 
	{
		if(gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.DeviceBindingSource 
		   || gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.UnknownDeviceBindingSource)
		{
			if(mouseCrosshair != null)
				mouseCrosshair.gameObject.SetActive(false);
		}
		
		// Runs for every input type, so a crosshair hidden just above still switches to its
		// holstered loop.
		if(mouseCrosshair != null && !mouseCrosshair.AnimationName.Equals("mc_holstered")) 
		{
			mouseCrosshair.state.ClearTracks();
			
			mouseCrosshair.state.SetAnimation (0, "mc_normal_to_holstered", false);
			mouseCrosshair.state.AddAnimation (0, "mc_holstered", true, 0f);
		}
	}

	public void SetMouseCrosshairForShooting () 
	{
		if(mouseCrosshair != null)
			mouseCrosshair.state.SetAnimation (1, "mc_shooting", false);
	}

	public void SetMouseCrosshairSkin (string skin) 
	{
		if(mouseCrosshair != null) 
			mouseCrosshair.skeleton.SetSkin(skin);
	}

	public void HideMouseCrosshair () 
	{
		if(mouseCrosshair != null)
			mouseCrosshair.gameObject.SetActive(false);
	}

	public void ShowMouseCrosshair()
	{
		// Only shows a crosshair that already exists, and only when the last input was not a
		// device.
		if(gameManager.InputIncontrol.PlayerInputScheme.LastInputType != BindingSourceType.DeviceBindingSource 
		   && gameManager.InputIncontrol.PlayerInputScheme.LastInputType != BindingSourceType.UnknownDeviceBindingSource)
		{
			if(mouseCrosshair != null)
				mouseCrosshair.gameObject.SetActive(true);
		}
	}
	
	#endregion

	#region FX

	public void CreateFootstepDustFX()
	{
		if(pool != null)
			pool.Spawn ("Player_FootstepDust", Root.position, Root.rotation);

		MasterAudio.PlaySound ("rise_fx_step");
	}
	
	public void CreateFootstepWalkDustFX()
	{
		MasterAudio.PlaySound ("rise_fx_stealth");
	}
	
	public void CreateSlideSmokeFX()
	{
		if(pool != null)
			pool.Spawn ("Player_DashDust", Root.position, Root.rotation);
	}
	
	public void CreateFallingDustFX()
	{
		if(pool != null)
			pool.Spawn ("Player_FallingDust", Root.position, Root.rotation);
	}
	
	public void CreateDashDustFX()
	{
		if(pool != null) {
			// A left dash with FlipX and a right dash without it keep Root's rotation; a left dash
			// without FlipX turns 180 degrees about y; every other case, including right with
			// FlipX, uses identity.
			if(playerInput.dashDirection.Equals("Left") && skeleton.skeleton.FlipX)
				pool.Spawn ("Player_DashDust", Root.position, Root.rotation);
			else if(playerInput.dashDirection.Equals("Left") && !skeleton.skeleton.FlipX)
				pool.Spawn ("Player_DashDust", Root.position, Quaternion.Euler(0.0f, 180.0f, 0.0f));
			else if(playerInput.dashDirection.Equals("Right") && !skeleton.skeleton.FlipX)
				pool.Spawn ("Player_DashDust", Root.position, Root.rotation);
			else
				pool.Spawn ("Player_DashDust", Root.position, Quaternion.Euler(0.0f, 0.0f, 0.0f));
		}
	}
	
	public void CreateRespirationSound()
	{
		MasterAudio.PlaySound ("rise_vo_tired");
	}

	public void CreatePlayerExchange()
	{
		// Passes the exchange to the Main FSM as its PlayerExchange event.
		mainFSM.SendEvent("PlayerExchange");
	}

	public void CreateRespawnParticles01()
	{
		pool.Spawn ("RespawnParticles01", Root.position, Quaternion.Euler (0.0f, 0.0f, 0.0f));
	}

	public void CreateRespawnParticles02()
	{
		pool.Spawn ("RespawnParticles02", Root.position, Quaternion.Euler (0.0f, 0.0f, 0.0f));
	}

	#endregion

	#region Setters and Getters

	public string State {
		get {
			return state;
		}
		set {
			state = value;
		}
	}
	
	/// <summary>
	/// Set from the controller's run speed at Awake; writing it does not change the controller.
	/// </summary>
	public float NormalSpeed {
		get {
			return normalSpeed;
		}
		set {
			normalSpeed = value;
		}
	}
	
	public float SlideSpeed {
		get {
			return slideSpeed;
		}
		set {
			slideSpeed = value;
		}
	}
	
	public GameObject PlayerFocus {
		get {
			return playerFocus;
		}
		set {
			playerFocus = value;
		}
	}
	
	public PlayerInput PlayerInput {
		get {
			return playerInput;
		}
		set {
			playerInput = value;
		}
	}
	
	public PlayerAnimator PlayerAnimator {
		get {
			return playerAnimator;
		}
		set {
			playerAnimator = value;
		}
	}

	public PlayerDirectionChecker DirectionChecker {
		get {
			return directionChecker;
		}
		set {
			directionChecker = value;
		}
	}

	public PlayerGunManager GunManager {
		get {
			return gunManager;
		}
		set {
			gunManager = value;
		}
	}
	
	public RaycastCharacterController2D Controller {
		get {
			return controller;
		}
		set {
			controller = value;
		}
	}
	
	public SkeletonAnimation Skeleton {
		get {
			return skeleton;
		}
		set {
			skeleton = value;
		}
	}
	
	public PlayMakerFSM MainFSM {
		get {
			return mainFSM;
		}
		set {
			mainFSM = value;
		}
	}

	public PlayMakerFSM HealthFSM {
		get {
			return healthFSM;
		}
		set {
			healthFSM = value;
		}
	}

	/// <summary>
	/// Returns the FSM variable itself, so Covered.Value reads and writes the Main FSM directly.
	/// </summary>
	public FsmBool Covered {
		get {
			return covered;
		}
		set {
			covered = value;
		}
	}

	/// <summary>
	/// Returns the FSM variable itself, so changes through Health.Value go straight to the Health
	/// FSM.
	/// </summary>
	public FsmInt Health {
		get {
			return health;
		}
		set {
			health = value;
		}
	}

	public bool FlippedAim {
		get {
			return flippedAim;
		}
		set {
			flippedAim = value;
		}
	}

	public bool IsDashWithGun {
		get {
			return isDashWithGun;
		}
		set {
			isDashWithGun = value;
		}
	}

	public bool IsDeath {
		get {
			return isDeath;
		}
		set {
			isDeath = value;
		}
	}

	/// <summary>
	/// The same field that SetExplosiveBullet sets and ResetExplosiveBullet clears.
	/// </summary>
	public GameObject ExplosiveBullet {
		get {
			return explosiveBullet;
		}
		set {
			explosiveBullet = value;
		}
	}

	#endregion
}
