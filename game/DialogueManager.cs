/*
 * Runs the dialogue UI. Start(fsm, ...) switches the game to the Dialogue state, freezes the
 * player and stores the PlayMaker FSM that drives the conversation. SetDialog and SetOptionDialog
 * show lines through the left or right SpeakerManager, or through the VignetteManager. Update
 * turns presses into Continue, Option1Selected or Option2Selected events on that FSM. End restores
 * the previous state and player control. Update uses the stored FSM and the current speaker, so it
 * needs Start and a SetDialog or SetOptionDialog call first.
 */
using UnityEngine;
using InControl;

public class DialogueManager : MonoBehaviour
{
	public TweenAlpha Background;
	public GameObject ButtonContinue;
	
	public SpeakerManager[] Speakers;
	public VignetteManager Vignette;
	
	private GameManager gameManager;
	
	private PlayMakerFSM localFSM;
	
	/// <summary>
	/// Set in Start for the whole dialogue; decides whether Update waits on the vignette or on the
	/// current speaker.
	/// </summary>
	private bool isVignette;

	private SpeakerManager actualSpeaker;
	private bool isOptionDialog;
	
	private void Start ()
	{
		gameManager = GameManager.Instance;
	}
	
	private void Update ()
	{
		if(gameManager.GameState == Structs.GameState.Dialogue)
		{
			if(!isVignette)
			{
				if(isOptionDialog)
				{
					// Input is ignored until the speaker has finished showing its options and set
					// Ready.
					if(actualSpeaker.Ready)
					{
						// Up and down both toggle because there are exactly two options.
						if(gameManager.InputIncontrol.PlayerInputScheme.MoveUp.WasPressed || gameManager.InputIncontrol.PlayerInputScheme.MoveDown.WasPressed)
						{
							actualSpeaker.SwitchCurrentOption();
						}
						else if(gameManager.InputIncontrol.PlayerInputScheme.Jump.WasPressed)
						{
							if(actualSpeaker.IsOption1Selected())
							{
								localFSM.SendEvent("Option1Selected");
							}
							else
							{
								localFSM.SendEvent("Option2Selected");
							}
						}
					}
				}
				else
				{
					if(gameManager.InputIncontrol.PlayerInputScheme.Jump.WasPressed || Input.GetMouseButtonDown(0) )
					{				
						if(actualSpeaker.Ready)
						{
							localFSM.SendEvent("Continue");
						}
					}
				}
			}
			else if(isVignette && Vignette.Ready)
			{
				if(gameManager.InputIncontrol.PlayerInputScheme.Jump.WasPressed || Input.GetMouseButtonDown(0) )
				{
					localFSM.SendEvent("Continue");
				}
			}
		}
	}
	
	public void Start(PlayMakerFSM fsm, bool isVignette, string vignetteAtlasName = null, bool platformSpecific = false)
	{
		// Saving the old state lets End restore it; a second Start without End would save Dialogue
		// as the previous state.
		gameManager.PreviousGameState = gameManager.GameState;
		gameManager.GameState = Structs.GameState.Dialogue;
		
		// Closes an open radial menu so it does not stay up over the dialogue.
		if(gameManager.MainGameUIDirector.RadialMenuComponentUI != null &&
		   gameManager.MainGameUIDirector.RadialMenuComponentUI.gameObject.activeInHierarchy &&
		   gameManager.MainGameUIDirector.RadialMenuComponentUI.RadialActive)
		{
			gameManager.MainGameUIDirector.RadialMenuComponentUI.DisableMenu(true);	
		}
		
		if(isVignette)
		{
			this.isVignette = true;
		}
		else
		{
			this.isVignette = false;
			
			// Fades the dimming background from transparent to 0.7 alpha; vignette mode leaves it
			// alone.
			Background.from = 0.0f;
			Background.to = 0.7f;
			Background.PlayForward();
		}
		
		ButtonContinue.SetActive(true);
		
		if(gameManager.MainGameDirector.PlayerManager != null)
		{
			// Control is switched off and Idle sent so the character stands still during the
			// dialogue.
			gameManager.MainGameDirector.PlayerManager.Controller.controllerActive = false;
			gameManager.MainGameDirector.PlayerManager.MainFSM.SendEvent("Idle");
		}
		
		localFSM = fsm;
	}
	
	public void End(bool returnControl)
	{
		if(isVignette)
		{
			Vignette.EndSpeaker();
		}
		else
		{
			for(int i = 0; i < Speakers.Length; i++)
			{
				Speakers[i].EndSpeaker();
			}
			
			Background.PlayReverse();
		}
		
		ButtonContinue.SetActive(false);
		
		if(gameManager.MainGameDirector.PlayerManager != null)
		{
			// returnControl decides whether the player can move again as soon as the dialogue
			// ends.
			gameManager.MainGameDirector.PlayerManager.Controller.controllerActive = returnControl;
		}
		
		gameManager.GameState = gameManager.PreviousGameState;
		
		localFSM = null;
	}
	
	public void SetDialog(string key, Structs.DirectionX side, string name, string portrait, bool newWindow, bool retro, bool amy)
	{
		isOptionDialog = false;
		
		// In vignette mode side, name and portrait are not used and actualSpeaker keeps its
		// previous value.
		if(isVignette)
		{
			Vignette.Speak(key);
		}
		else if(side == Structs.DirectionX.Left)
		{
			Speakers[0].Speak(key, name, portrait, newWindow, retro, amy);
			Speakers[1].EndSpeaker();

			actualSpeaker = Speakers[0];
		}
		else
		{
			Speakers[1].Speak(key, name, portrait, newWindow, retro, amy);
			Speakers[0].EndSpeaker();
			
			actualSpeaker = Speakers[1];
		}
	}
	
	public void SetOptionDialog(string option1Key, string option2Key, Structs.DirectionX side, string name, string portrait, bool newWindow, bool retro)
	{
		isOptionDialog = true;

		// Option dialogs always go through a speaker, even when isVignette is set, and pass false
		// for amy.
		if(side == Structs.DirectionX.Left)
		{
			Speakers[0].Speak(option1Key, option2Key, name, portrait, newWindow, retro, false);
			Speakers[1].EndSpeaker();
			
			actualSpeaker = Speakers[0];
		}
		else
		{
			Speakers[1].Speak(option1Key, option2Key, name, portrait, newWindow, retro, false);
			Speakers[0].EndSpeaker();
			
			actualSpeaker = Speakers[1];
		}
	}
}
