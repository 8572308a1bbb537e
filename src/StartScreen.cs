/*
 * Runs the start menu. Touch handlers shrink a pressed button and restore it on release. A release
 * then does one of three things: it hands a game mode to Game.Instance through SendMessage and
 * starts play, sends free builds to the store, or toggles sound. Enable must run to attach the
 * EasyTouch handlers, and each mode launch detaches them first. The sound on and off sprites are
 * cross-faded by alpha.
 */
using UnityEngine;

public class StartScreen : MonoBehaviour {

	public GameObject ButtonOriginal;
	public GameObject ButtonArcade;
	public GameObject ButtonBroken;
	public GameObject GetFullVersion;
	public GameObject SoundButton;
	
	public GameObject SoundOnSprite;
	public GameObject SoundOffSprite;

	// Use this for initialization
	void Start () {
		// the paid version needs no full version button
		if ( Game.Instance.appType == Game.ApplicationType.Paid )
		{
			// Removes the upsell button outright, so GetFullVersion stays live only in builds that
			// are not Paid.
			Destroy ( GetFullVersion );
		}
	
		// GetInt yields 0 for a missing key, so an unset preference shows the on sprite, and any
		// stored value other than 0 or 1 shows the off sprite.
		if ( PlayerPrefs.GetInt ( "soundenabled" ) == 1 || PlayerPrefs.GetInt ( "soundenabled" ) == 0 )
		{
			iTween.ColorTo ( SoundOnSprite, new Color(1,1,1,1), 0.1f );
			iTween.ColorTo ( SoundOffSprite, new Color(1,1,1,0), 0.1f );
		}
		else
		{
			iTween.ColorTo ( SoundOnSprite, new Color(1,1,1,0), 0.1f );
			iTween.ColorTo ( SoundOffSprite, new Color(1,1,1,1), 0.1f );
		}
	}
	
	// Update is called once per frame
	void Update () 
	{

	}
	
	void Enable()
	{
		// Handlers are added on every call, so calling Enable twice would run each handler twice
		// per touch.
		EasyTouch.On_TouchStart += onTouch_start;
		EasyTouch.On_TouchUp += onTouch_end;
	}
	
	void Disable()
	{
		EasyTouch.On_TouchStart -= onTouch_start;
		EasyTouch.On_TouchUp -= onTouch_end;
	}
	
	void onTouch_start( Gesture gesture )
	{
		// Only these four buttons get the press-down shrink; any other picked object is ignored
		// here.
		if ( gesture.pickObject == ButtonOriginal || gesture.pickObject == ButtonBroken || gesture.pickObject == ButtonArcade || gesture.pickObject == SoundButton )
		{
			iTween.ScaleTo ( gesture.pickObject, new Vector3(0.9f,0.9f,0), 0.2f );
		}
	}
	
	void OpenAppStore()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.catready");
	}
	
	void onTouch_end( Gesture gesture )
	{
		if ( gesture.pickObject == ButtonOriginal )
		{		
			Disable();	
			iTween.ScaleTo ( gesture.pickObject, new Vector3(1f,1f,1f), 0.2f );
		
			// SendMessage calls run in order, so the mode is set before StartGame runs.
			Game.Instance.SendMessage ( "SetGameMode", Game.GameMode.Original );
			
			Game.Instance.SendMessage ( "StartGame" );
		}
		else
		{
			// Free and Paid are checked separately, so a build of any other type ignores arcade
			// and broken presses.
			if ( Game.Instance.appType == Game.ApplicationType.Free )
			{
				if ( gesture.pickObject == ButtonArcade || gesture.pickObject == ButtonBroken )
				{
					// Direct the user to the app so they can update for arcade and broken modes
					iTween.ScaleTo ( gesture.pickObject, new Vector3(1f,1f,1f), 0.2f );

					OpenAppStore();
				}
			}

			if ( Game.Instance.appType == Game.ApplicationType.Paid )
			{
				if ( gesture.pickObject == ButtonArcade || gesture.pickObject == ButtonBroken )
				{
					Disable();
					iTween.ScaleTo ( gesture.pickObject, new Vector3(1f,1f,1f), 0.2f );
						
					if ( gesture.pickObject == ButtonArcade )
					{
						Game.Instance.SendMessage ( "SetGameMode", Game.GameMode.Arcade );
					}
					else if ( gesture.pickObject == ButtonBroken )
					{
						Game.Instance.SendMessage ( "SetGameMode", Game.GameMode.Broken );
					}
					
					Game.Instance.SendMessage ( "StartGame" );
				}
			}
			
			
			if ( gesture.pickObject == SoundButton )
			{
				// The sprites below read SoundEnabled after the toggle, so they show the new
				// state.
				SoundManager.Instance.ToggleSound();
			
				iTween.ScaleTo ( gesture.pickObject, new Vector3(1f,1f,1f), 0.2f );
				
				if ( SoundManager.Instance.SoundEnabled )
				{
					iTween.ColorTo ( SoundOnSprite, new Color(1,1,1,1), 0.1f );
					iTween.ColorTo ( SoundOffSprite, new Color(1,1,1,0), 0.1f );
				}
				else
				{
					iTween.ColorTo ( SoundOnSprite, new Color(1,1,1,0), 0.1f );
					iTween.ColorTo ( SoundOffSprite, new Color(1,1,1,1), 0.1f );
				}
			}
		}

	}
}
