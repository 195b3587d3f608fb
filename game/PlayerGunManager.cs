/*
 * Keeps the player's gun state: which gem and bullet types are unlocked, which of each is
 * selected, and the ammo counts, which are held in PlayMaker FSM variables so the "Gun" FSM and
 * this component read and write the same values. Start runs in a fixed order: bind the FSM
 * variables, build the unlocked lists and ammo capacities from the active scene, the checkpoint
 * and the save flags, then restore the last bullet and gem selections stored on GameManager.
 * Selection changes update the laser colour, the UI and GameManager's stored indices. Firing takes
 * one bullet or one grenade, depending on whether the selected gem is explosive.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine.SceneManagement;
using GameStructs = Structs;


/// <summary>
/// Clase que gestiona el arma del jugador. Controla los disparos y la carga del arma y contiene las balas y los gemas sin usar. Contiene lógica para activar pistola, apuntar y cambiar balas y gemas
/// </summary>
public class PlayerGunManager : MonoBehaviour
{

	#region VARIABLES INSPECTOR

	/// <summary>
	/// Changes the laser colour to match each bullet type, and is reset before the gem selection
	/// moves in ChangeGem(bool).
	/// </summary>
	public Laser LaserManager;
	/// <summary>
	/// Read with the same index as GemTypes (see GetActualGem and GetLastGem), so entry i here must
	/// be the prefab for GemTypes[i].
	/// </summary>
	public List<GemBase> GemPrefabs;
	/// <summary>
	/// Read with the same index as BulletTypes, so the order of the two lists must match.
	/// </summary>
	public List<BulletBase> BulletPrefabs;
	/// <summary>
	/// Read with actualBullet, not actualGem, when the selected gem prefab is explosive, so it
	/// needs an entry for every bullet index that can be selected.
	/// </summary>
	public List<BulletBase> GrenadePrefabs;
	/// <summary>
	/// Names of the unlocked gems. UnlockGem appends to it, so the unlock order decides each gem's
	/// index.
	/// </summary>
	public List<string> GemTypes;
	/// <summary>
	/// Names of the unlocked bullets, appended by UnlockBullet; the list index is the selection
	/// index used everywhere else.
	/// </summary>
	public List<string> BulletTypes;

	#endregion
	#region VARIABLES

	private GameManager gameManager;
	/// <summary>
	/// Indices into GemTypes and BulletTypes. The bool overloads of ChangeGem and ChangeBullet wrap
	/// them around the list ends.
	/// </summary>
	private int actualGem, actualBullet;
	/// <summary>
	/// When true, DoBulletReduction leaves both ammo counts unchanged.
	/// </summary>
	private bool infiniteBullets = false;
	/// <summary>
	/// Only stored and exposed through the Strength property; nothing here reads it.
	/// </summary>
	private float strength = 1f;
	
	private PlayMakerFSM gunFsm;
	/// <summary>
	/// bullets, grenades and bulletReduction belong to the local "Gun" FSM, while maxBullets and
	/// maxGrenades are PlayMaker globals shared with any FSM that reads them.
	/// </summary>
	private FsmInt bullets, grenades, bulletReduction, maxBullets, maxGrenades;
	private FsmBool aimingLaserAvailable;

	#endregion
	#region FUNCIONES UNITY

	private void Awake()
	{
		// Cached in Awake so the GameManager reference is set before Start's chain of calls uses
		// it.
		gameManager = GameManager.Instance;
	}

	private void Start()
	{
		// Must run first, because the unlock step writes into the FSM variables it binds. The
		// unlock step must come before GetLastBullet and GetLastGem, since those index the lists
		// it fills.
		SetPlaymaker();
		UnlockInitialGemsAndBullets();
		GetLastBullet();
		GetLastGem();
	}
	#endregion
	#region INITIALIZE

	private void SetPlaymaker()
	{
		// Looks up the FSM named "Gun" on this same GameObject; every FSM variable below is read
		// from it or from the globals.
		gunFsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "Gun");

		bullets = gunFsm.FsmVariables.FindFsmInt("Bullets");
		grenades = gunFsm.FsmVariables.FindFsmInt("Grenades");
		bulletReduction = gunFsm.FsmVariables.FindFsmInt("BulletReduction");
		maxBullets = FsmVariables.GlobalVariables.FindFsmInt("GUN_MAX_BULLETS");
		maxGrenades = FsmVariables.GlobalVariables.FindFsmInt("GUN_MAX_GRENADES");
		aimingLaserAvailable = FsmVariables.GlobalVariables.FindFsmBool("AimingLaserAvailable");
	}

	/// <summary>
	/// Desbloquea las balas y gemas con los que empiezas en cada nivel dependiendo del nivel y del progreso en los niveles anteriores
	/// </summary>
	private void UnlockInitialGemsAndBullets()
	{
		// Read once; the scene cases below compare it against checkpoint ranges to decide what the
		// player already has.
		int checkpointActivated = FsmVariables.GlobalVariables.FindFsmInt("LastCheckpointActivated").Value;
		
		// Defaults that each scene case may override: laser on, 10 bullets, 1 grenade.
		aimingLaserAvailable.Value = true;
		maxBullets.Value = 10;
		maxGrenades.Value = 1;

		// Each case unlocks the gems and bullets for that scene and adds one bullet or grenade of
		// capacity for each pickup flag saved in earlier scenes. For example, in C02-S04 with all
		// five bullet flags set, maxBullets becomes 10 + 5 = 15.
		switch (SceneManager.GetActiveScene().name)
		{

			case "Tutorial-S01":
				UnlockGem("Empty");
				UnlockBullet("Normal");
				aimingLaserAvailable.Value = false;				
				break;

			case "C01-S00":
				UnlockGem("Empty");
				UnlockBullet("Normal");
				aimingLaserAvailable.Value = false;
				break;
			
			case "C01-S01":
				UnlockGem("Empty");
				UnlockBullet("Normal");
				
				// Checkpoints below 3 have no laser; checkpoints 3 to 5 keep the defaults. At
				// checkpoint 9 with only ExtraBullet_01 saved, the player gets the Empty and RC
				// gems and 11 bullets.
				if (checkpointActivated < 3)
				{
					aimingLaserAvailable.Value = false;
				}				
				else if (checkpointActivated >= 6 && checkpointActivated <= 7)
				{
					UnlockGem("RC");
				}
				else if (checkpointActivated >= 8 && checkpointActivated <= 9)
				{
					UnlockGem("RC");
					if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
						maxBullets.Value += 1;
				}
				else if (checkpointActivated >= 10)
				{
					UnlockGem("RC");
					UnlockBullet("Electric");
					if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
						maxBullets.Value += 1;
					if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
						maxBullets.Value += 1;
				}
				break;
			
			case "C01-S02":
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockBullet("Normal");
				UnlockBullet("Electric");

				// At checkpoint 0 only the two C01-S01 pickups count; at any later checkpoint the
				// C01-S02 pickup counts as well.
				if (checkpointActivated == 0)
				{
					if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
						maxBullets.Value += 1;
					if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
						maxBullets.Value += 1;
				}
				else
				{
					if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
						maxBullets.Value += 1;
					if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
						maxBullets.Value += 1;
					if (gameManager.SaveGameManager.GetBool("C01-S02_ExtraBullet_01", false))
						maxBullets.Value += 1;
				}
				break;

			case "C01-S03":
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockBullet("Normal");
				UnlockBullet("Electric");
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S02_ExtraBullet_01", false))
					maxBullets.Value += 1;

				break;

			case "C01-S04":
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockBullet("Normal");
				UnlockBullet("Electric");
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S02_ExtraBullet_01", false))
					maxBullets.Value += 1;
				break;
			
			case "C02-S01":
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockBullet("Normal");
				UnlockBullet("Electric");
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S02_ExtraBullet_01", false))
					maxBullets.Value += 1;
				break;

			case "C02-S02":
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockBullet("Normal");
				UnlockBullet("Electric");
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S02_ExtraBullet_01", false))
					maxBullets.Value += 1;
				break;

			case "C02-S03":
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockBullet("Normal");
				UnlockBullet("Electric");
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S02_ExtraBullet_01", false))
					maxBullets.Value += 1;

				// Checkpoints below 4 add nothing here. Checkpoints 4 to 6 count the first C02-S03
				// pickup, and 7 or more also unlock the Explosive gem and show the grenade UI.
				if (checkpointActivated >= 4 && checkpointActivated <= 6)
				{
					if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_01", false))
						maxBullets.Value += 1;
				}
				else if (checkpointActivated >= 7)
				{
					UnlockGem("Explosive");
					// Shows the grenade UI; the grenade capacity is then reset to 1, dropping any
					// extra.
					gameManager.MainGameUIDirector.GrenadesComponentUI.ActivateParent();
					maxGrenades.Value = 1;
					if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_01", false))
						maxBullets.Value += 1;
				}
				break;

			case "C02-S04":
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockGem("Explosive");
				UnlockBullet("Normal");
				UnlockBullet("Electric");

				gameManager.MainGameUIDirector.GrenadesComponentUI.ActivateParent();
				maxGrenades.Value = 1;
				
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S02_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_02", false))
					maxBullets.Value += 1;

				break;
			
			case "C02-S05":
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockGem("Explosive");
				UnlockBullet("Normal");
				UnlockBullet("Electric");

				gameManager.MainGameUIDirector.GrenadesComponentUI.ActivateParent();
				maxGrenades.Value = 1;
				
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S02_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_02", false))
					maxBullets.Value += 1;

				break;

			case "C03-S01":
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockGem("Explosive");
				UnlockBullet("Normal");
				UnlockBullet("Electric");

				gameManager.MainGameUIDirector.GrenadesComponentUI.ActivateParent();
				maxGrenades.Value = 1;
				
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S02_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_02", false))
					maxBullets.Value += 1;

				break;
			
			case "C03-S02":
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockGem("Explosive");
				UnlockBullet("Normal");
				UnlockBullet("Electric");

				gameManager.MainGameUIDirector.GrenadesComponentUI.ActivateParent();
				maxGrenades.Value = 1;
				
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S02_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_02", false))
					maxBullets.Value += 1;

				// The C03-S02 grenade pickup counts only from checkpoint 6 on; in later scenes it
				// counts at any checkpoint.
				if (checkpointActivated >= 6)
				{
					if (gameManager.SaveGameManager.GetBool("C03-S02_ExtraGrenade_01", false))
						maxGrenades.Value += 1;
				}
				break;

			case "C03-S03":
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockGem("Explosive");
				UnlockBullet("Normal");
				UnlockBullet("Electric");

				gameManager.MainGameUIDirector.GrenadesComponentUI.ActivateParent();
				maxGrenades.Value = 1;
				
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S02_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_02", false))
					maxBullets.Value += 1;

				if (gameManager.SaveGameManager.GetBool("C03-S02_ExtraGrenade_01", false))
					maxGrenades.Value += 1;

				break;

			case "C03-S04":
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockGem("Explosive");
				UnlockBullet("Normal");
				UnlockBullet("Electric");

				gameManager.MainGameUIDirector.GrenadesComponentUI.ActivateParent();
				maxGrenades.Value = 1;
				
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S02_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C03-S03_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C03-S03_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C03-S02_ExtraGrenade_01", false))
					maxGrenades.Value += 1;
				break;

			case "C03-S05":
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockGem("Explosive");
				UnlockBullet("Normal");
				UnlockBullet("Electric");

				gameManager.MainGameUIDirector.GrenadesComponentUI.ActivateParent();
				maxGrenades.Value = 1;
				
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S01_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C01-S02_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C02-S03_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C03-S03_ExtraBullet_01", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C03-S03_ExtraBullet_02", false))
					maxBullets.Value += 1;
				if (gameManager.SaveGameManager.GetBool("C03-S02_ExtraGrenade_01", false))
					maxGrenades.Value += 1;
				break;

			// Scenes not listed get every gem and bullet type but none of the pickup bonuses.
			default:
				UnlockGem("Empty");
				UnlockGem("RC");
				UnlockGem("Explosive");
				UnlockBullet("Normal");
				UnlockBullet("Electric");
				
				gameManager.MainGameUIDirector.GrenadesComponentUI.ActivateParent();
				maxGrenades.Value = 1;

				break;
		}

		// In C01-S00 the counts are not refilled and the UI is not refreshed, so bullets and
		// grenades keep the values the FSM already holds. Everywhere else both counts start full.
		if (!SceneManager.GetActiveScene().name.Equals("C01-S00"))
		{
			bullets.Value = maxBullets.Value;
			grenades.Value = maxGrenades.Value;
			RefreshBulletsUI();
		}
	}
	#endregion
	#region ACTIONS

	/// <summary>
	/// Desbloquea un objeto determinado jugador
	/// </summary>
	/// <param name="item"></param>
	public void Unlock(string item)
	{
		// Named gems and bullets go into the type lists and "Laser" turns on aiming. Any other
		// name is treated as a pickup.
		switch (item)
		{
			case "Electric": UnlockBullet(item); break;
			case "Freeze": UnlockBullet(item); break;
			case "RC": UnlockGem(item); break;
			case "Explosive": UnlockGem(item);
				gameManager.MainGameUIDirector.GrenadesComponentUI.ActivateParent();
				maxGrenades.Value = 1;
				break;
			case "Laser": aimingLaserAvailable.Value = true;
				break;
			default:
				// Names containing "Bullet" or "Grenade" raise the capacity by one, and every
				// unmatched item is saved under "<scene>_<item>". For example, "ExtraBullet_01"
				// picked up in C01-S01 writes "C01-S01_ExtraBullet_01", the key the scene setup
				// reads later. The current count is not refilled.
				if (item.Contains("Bullet")) maxBullets.Value++;
				else if (item.Contains("Grenade")) maxGrenades.Value++;
				gameManager.SaveGameManager.SetBool(SceneManager.GetActiveScene().name + "_" + item, true);
				break;
		}
	}

	/// <summary>
	/// Desbloqueas los gemas cuando las has conseguido en el nivel
	/// </summary>
	/// <param name="gemToUnlock"></param>
	private void UnlockGem(string gemToUnlock)
	{
		// The duplicate check uses substring matching, so a name contained in any existing entry
		// counts as already unlocked. The loop checks every entry before deciding.
		bool canUnlock = true;
		
		foreach (var gemType in GemTypes)
		{
			if (gemType.Contains(gemToUnlock))
			{
				canUnlock = false;
			}
		}
		if (canUnlock)
		{
			GemTypes.Add(gemToUnlock);
		}
	}

	/// <summary>
	/// Desbloqueas la bala que vas encontrando en cada nivel
	/// </summary>
	/// <param name="bulletToUnlock"></param>
	private void UnlockBullet(string bulletToUnlock)
	{
		// "Extra" is never added as a bullet type. Other names go through the same substring
		// duplicate check as gems.
		if (!bulletToUnlock.Equals("Extra"))
		{
			bool canUnlock = true;
			
			foreach (var bullet in BulletTypes)
			{
				if (bullet.Contains(bulletToUnlock))
				{
					canUnlock = false;
				}
			}
			if (canUnlock)
			{
				BulletTypes.Add(bulletToUnlock);
			}
		}
	}

	/// <summary>
	/// Cambias a bala por la bala que le mandas
	/// </summary>
	/// <param name="bullet"></param>
	public void ChangeBullet(int bullet)
	{
		// The index is not range-checked, so it must be below BulletTypes.Count. Storing it on
		// GameManager lets GetLastBullet restore it.
		actualBullet = bullet;
		LaserManager.ChangeLaserColor(BulletTypes[actualBullet]);
		gameManager.MainGameUIDirector.BulletTypeComponentUI.ChangeBullet(BulletTypes[actualBullet]);
		gameManager.LastBullet = actualBullet;
	}
	
	/// <summary>
	/// Cambia de balas secuencialmente seguna el parámetro more
	/// </summary>
	/// <param name="more"> True-Incrementa la lista de balas, False-Reduce la lista de balas</param>
	public void ChangeBullet(bool more)
	{
		// With one or no bullet types nothing changes. Otherwise the index wraps: with 3 types,
		// index 2 plus one becomes 0, and index 0 minus one becomes 2.
		if (BulletTypes.Count > 1)
		{
			if (more) actualBullet++;
			else actualBullet--;

			if (actualBullet > BulletTypes.Count - 1) actualBullet = 0;
			else if (actualBullet < 0) actualBullet = BulletTypes.Count - 1;

			LaserManager.ChangeLaserColor(BulletTypes[actualBullet]);
			gameManager.MainGameUIDirector.BulletTypeComponentUI.ChangeBullet(BulletTypes[actualBullet]);

			gameManager.LastBullet = actualBullet;
		}
	}

	/// <summary>
	/// Carga la última bala que se guardó
	/// </summary>
	public void GetLastBullet()
	{
		// If the saved index no longer fits (for example, fewer bullet types are unlocked in this
		// scene), it falls back to 0. The FSM's "ActualBullet" prefab is set only when the bullet
		// UI exists.
		actualBullet = gameManager.LastBullet;
		if (actualBullet < BulletTypes.Count)
		{
			LaserManager.ChangeLaserColor(BulletTypes[actualBullet]);
			if (gameManager.MainGameUIDirector.BulletTypeComponentUI != null)
			{
				gameManager.MainGameUIDirector.BulletTypeComponentUI.ChangeBullet(BulletTypes[actualBullet]);
				FsmGameObject actualBulletFGO = gunFsm.FsmVariables.FindFsmGameObject("ActualBullet");
				if (actualBulletFGO != null)
				{
					actualBulletFGO.Value = BulletPrefabs[actualBullet].gameObject;
				}
			}
		}
		else
		{
			actualBullet = 0;
			LaserManager.ChangeLaserColor(BulletTypes[0]);
			if (gameManager.MainGameUIDirector.BulletTypeComponentUI != null)
			{
				gameManager.MainGameUIDirector.BulletTypeComponentUI.ChangeBullet(BulletTypes[0]);
				FsmGameObject actualBulletFGO = gunFsm.FsmVariables.FindFsmGameObject("ActualBullet");
				if (actualBulletFGO != null)
				{
					actualBulletFGO.Value = BulletPrefabs[0].gameObject;
				}
			}
		}
	}

	/// <summary>
	/// Cambia el gema por el gema que le indicamos con el valor que tiene en la lista
	/// </summary>
	/// <param name="gem"></param>
	public void ChangeGem(int gem)
	{
		// Unlike the bool overload, this does not reset the laser before switching. It still
		// updates the antennas through CheckPlayerAction.
		actualGem = gem;
		gameManager.MainGameUIDirector.GemTypeComponentUI.ChangeGem(GemTypes[actualGem]);
		CheckPlayerAction();

		gameManager.LastGem = gem;
	}
	
	/// <summary>
	/// Cambia el gema por el siguiente secuencialmente si el parámetro more es true o por el anterior secuencialmente si es false
	/// </summary>
	/// <param name="more"></param>
	public void ChangeGem(bool more)
	{
		if (GemTypes.Count > 1)
		{
			// Resets the laser before the selection moves. Like the bullet version, this wraps the
			// index at both ends and does nothing with fewer than two gems.
			LaserManager.ResetLaser();

			if (more) actualGem++;
			else actualGem--;

			if (actualGem > GemTypes.Count - 1) actualGem = 0;
			else if (actualGem < 0) actualGem = GemTypes.Count - 1;

			gameManager.MainGameUIDirector.GemTypeComponentUI.ChangeGem(GemTypes[actualGem]);
			CheckPlayerAction();

			gameManager.LastGem = actualGem;
		}
	}

	/// <summary>
	/// Carga el último gema que se guardó
	/// </summary>
	public void GetLastGem()
	{
		// Restores the gem saved by ChangeGem. On the fallback to index 0 only the UI is updated,
		// and the FSM's "ActualGem" variable is left as it was.
		actualGem = gameManager.LastGem;
		
		if (actualGem < GemTypes.Count)
		{
			if (gameManager.MainGameUIDirector.GemTypeComponentUI != null)
			{
				gameManager.MainGameUIDirector.GemTypeComponentUI.ChangeGem(GemTypes[actualGem]);
				FsmGameObject actualGemFGO = gunFsm.FsmVariables.FindFsmGameObject("ActualGem");
				if (actualGemFGO != null)
				{
					actualGemFGO.Value = GemPrefabs[actualGem].gameObject;
				}
			}
		}
		else
		{
			actualGem = 0;
			if (gameManager.MainGameUIDirector.GemTypeComponentUI != null)
			{
				gameManager.MainGameUIDirector.GemTypeComponentUI.ChangeGem(GemTypes[0]);
			}
		}
	}

	/// <summary>
	/// Indicamos la indicador visual para las balas y los gemas
	/// </summary>
	public void RefreshBulletsUI()
	{
		// Redraws both ammo displays from their own sources; this method passes no values to them.
		gameManager.MainGameUIDirector.BulletsComponentUI.RefreshBullets();
		gameManager.MainGameUIDirector.GrenadesComponentUI.RefreshGrenades();
	}

	/// <summary>
	/// Indicamos si el gema es de tipo RC o no
	/// </summary>
	/// <returns></returns>
	public bool CheckHandlerGem()
	{
		bool value = false;
		// Substring match, so any gem name containing "RC" counts as the handler gem.
		if (GemTypes[actualGem].Contains("RC"))
		{
			value = true;
		}		
		return value;
	}

	/// <summary>
	/// Indicamos si el gema es de tipo Explosivo o no
	/// </summary>
	/// <returns></returns>
	public bool CheckExplosiveGem()
	{
		bool value = false;
		if (GemTypes[actualGem].Contains("Explosive"))
		{
			value = true;
		}		
		return value;
	}

	/// <summary>
	/// Comprueba la acción que tiene el jugador. Si el gema es RC y está apuntando activa las antenas, si el gema es RC y no está apuntando activa la antena circular y si no es RC desactiva las antenas
	/// </summary>
	private void CheckPlayerAction()
	{
		bool gemIsHandler = CheckHandlerGem();
		// RC gem while aiming, aim-walking or reloading turns on the antennas. RC gem in any other
		// state turns on the circle antenna, and any other gem turns the antennas off.
		if (gemIsHandler && (
			gameManager.MainGameDirector.PlayerManager.State.Equals("Aiming") ||
			gameManager.MainGameDirector.PlayerManager.State.Equals("AimWalking") ||
			gameManager.MainGameDirector.PlayerManager.State.Equals("Reloading")))
		{
			gameManager.MainGameDirector.ActivateAntennas(true);
		}
		else
		{
			if (gemIsHandler)
			{
				gameManager.MainGameDirector.ActivateCircleAntenna(true);
			}
			else
			{
				gameManager.MainGameDirector.ActivateAntennas(false);
			}
		}
	}

	/// <summary>
	/// Indicamos si necesitamos recargar 
	/// </summary>
	/// <returns></returns>
	public bool CheckReloadNeeded()
	{
		bool reloading = false;
		bool gemIsExplosive = CheckExplosiveGem();
		
		// Only the ammo pool of the current gem is checked. With an explosive gem, 0 grenades and
		// 5 bullets, this still returns true.
		if (gemIsExplosive && grenades.Value <= 0)
		{
			reloading = true;
		}
		else if (!gemIsExplosive && bullets.Value <= 0)
		{
			reloading = true;
		}
		return reloading;
	}

	/// <summary>
	/// Realiza la reducción de balas cuando se lanza una bala o una granada
	/// </summary>
	public void DoBulletReduction()
	{
		// Takes one grenade for an explosive gem and one bullet otherwise. Nothing here stops the
		// count going below zero; CheckReloadNeeded treats zero or less as empty.
		if (!infiniteBullets)
		{		
			bool gemIsExplosive = CheckExplosiveGem();
			if (gemIsExplosive)
			{
				grenades.Value--;
			}
			else
			{
				bullets.Value--;
			}
		}
	}

	/// <summary>
	/// Indicamos si las balas son infinitas o no
	/// </summary>
	/// <param name="value"></param>
	public void InfiniteBullets(bool value)
	{
		infiniteBullets = value;
	}

	#endregion
	#region PROPERTIES

	/// <summary>
	/// Plain stored value with no effect inside this component.
	/// </summary>
	public float Strength
	{
		get
		{
			return strength;
		}
		set
		{
			strength = value;
		}
	}
	public int ActualBullet
	{
		get
		{
			return actualBullet;
		}
		set
		{
			actualBullet = value;
		}
	}
	public int ActualGem
	{
		get
		{
			return actualGem;
		}
		set
		{
			actualGem = value;
		}
	}
	/// <summary>
	/// Uses the shared selection index, so GemPrefabs must be ordered like GemTypes.
	/// </summary>
	public GemBase GetActualGem()
	{
		return GemPrefabs[actualGem];
	}
	public BulletBase GetActualBullet()
	{
		return BulletPrefabs[actualBullet];
	}
	public string GetActualBulletStr()
	{
		return BulletTypes[actualBullet];
	}
	/// <summary>
	/// Decides explosive from the gem prefab's Type field rather than from the name string that
	/// CheckExplosiveGem uses. In both branches the index is the bullet selection.
	/// </summary>
	public GameObject GetActualBulletObj()
	{
		if( this.GetActualGem().Type == GameStructs.GemType.Explosive){
			return GrenadePrefabs[actualBullet].gameObject;
		}
		else{
			return BulletPrefabs[actualBullet].gameObject;
		}
	}
	/// <summary>
	/// These properties read and write the FSM variables directly, so changes are visible to the
	/// "Gun" FSM at once.
	/// </summary>
	public int Bullets
	{
		get
		{
			return bullets.Value;
		}
		set
		{
			bullets.Value = value;
		}
	}
	public int Grenades
	{
		get
		{
			return grenades.Value;
		}
		set
		{
			grenades.Value = value;
		}
	}
	/// <summary>
	/// Writes go to the PlayMaker global, so every FSM reading GUN_MAX_BULLETS sees the new
	/// capacity.
	/// </summary>
	public int MaxBullets
	{
		get
		{
			return maxBullets.Value;
		}
		set
		{
			maxBullets.Value = value;
		}
	}
	public int MaxGrenades
	{
		get
		{
			return maxGrenades.Value;
		}
		set
		{
			maxGrenades.Value = value;
		}
	}
	public int BulletReduction
	{
		get
		{
			return bulletReduction.Value;
		}
		set
		{
			bulletReduction.Value = value;
		}
	}

	#endregion
}
