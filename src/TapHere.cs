using UnityEngine;

/// <summary>
/// Tutorial hint kept on one side of the screen. The sign of its starting x picks left or right,
/// and every move keeps that sign.
/// </summary>
public class TapHere : MonoBehaviour 
{
	/*
	 *
	 * This sprite class is the tap here tutorial, that shows in the bottom left and bottom right of the screen
	 * 
	 * It pops in when needed
	 * 
	 * 
	*/
	
	public GameObject TapHereButton;
	
	// Visable to the tutorial manager so it knows if it is done
	private bool _tutorialShown;
	/// <summary>
	/// Shown and complete are separate flags. Completing also hides the hint, but hiding never
	/// completes it.
	/// </summary>
	private bool _tutorialComplete;
	
	
	public bool Visible
	{
		get
		{
			return _tutorialShown;
		}
	}
	
	public bool Complete
	{
		get
		{
			return _tutorialComplete;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		
		// Hide it off screen.. it is moved on screen when we want it
		if ( transform.position.x < 0 )
		{
			// A hint starting at exactly x 0 matches neither branch and is never moved here or
			// later.
			gameObject.transform.position = new Vector3( -15, -2.6f, -5 );
		}
		else if ( transform.position.x > 0 )
		{
			gameObject.transform.position = new Vector3( 15, -2.6f, -5 );
		}
		
		// start button animation
		iTween.Init ( TapHereButton ); 	   // inits the iTween on the gameobject
		// Pulses between the current scale and 1.1, 0.5 s each way, looping forever.
		iTween.ScaleTo( TapHereButton, iTween.Hash ( "time", 0.5f, "x", 1.1f, "y", 1.1f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear ) ); // starts the pulsing effect
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void ShowTutorial()
	{
		// Do this pop the tutorial button
		// give a generic position
		if ( transform.position.x < 0 )
		{
			// On screen at x ±4, off screen at ±15, with the same y and z.
			gameObject.transform.position = new Vector3( -4, -2.6f, -5 );
		}
		else if ( transform.position.x > 0 )
		{
			gameObject.transform.position = new Vector3( 4, -2.6f, -5 );
		}
		
		_tutorialShown = true;
	}
	
	public void HideTutorial()
	{
		// Do this to pop it back off step.
		if ( transform.position.x < 0 )
		{
			gameObject.transform.position = new Vector3( -15, -2.6f, -5 );
		}
		else if ( transform.position.x > 0 )
		{
			gameObject.transform.position = new Vector3( 15, -2.6f, -5 );
		}
		
		_tutorialShown = false;
	}
	
	public void CompleteTutorial()
	{
		// indicate the tutorial is complete and hide it
		_tutorialComplete = true;
		
		HideTutorial();
	}
	
	/// <summary>
	/// Only clears the flag. The hint stays where it is until ShowTutorial is called.
	/// </summary>
	public void InCompleteTutorial()
	{
		// mark the tutorial as incomplete
		// aka reset the class
		_tutorialComplete = false;
	}
}
