/*
 * Runs one round of the kitten game as a singleton. Initialize parks every piece off screen and
 * slides in the start screen. StartGame resets the round and subscribes OnTouchStart, which routes
 * left-half and right-half taps to the matching assembly line. KittenSaved raises the score and
 * changes speed by mode, always through SetSpeed, whose iTween value tween writes _gameSpeed via
 * OnUpdateSpeed; Saw and KittenAnimator read it as GameSpeed. GameOver, guarded by _playing and
 * _endingGame, saves the best score and starts EndCurrentGame, which lays out the saved kittens
 * and hands touches to OnTouchPlayAgain.
 */
using System;
using UnityEngine;
using System.Collections;

public class Game : FKSingleton<Game>
{
	/// <summary>
	/// Free builds create and show ad banners and use the free analytics settings; Paid skips every
	/// banner call.
	/// </summary>
	public enum ApplicationType
	{
		Free,
		Paid
	}

	/// <summary>
	/// Selects the stored best-score key and the speed rule in KittenSaved: Original steps every 15
	/// points, Arcade creeps up per kitten, Broken picks a random speed.
	/// </summary>
	public enum GameMode
	{
		Original,
		Arcade,
		Broken
	}

	//
	// Public properties
	//
	public ApplicationType appType;

	//
	// Private variables
	//
	private GoogleMobileAdBanner _bannerTop;
	/// <summary>
	/// Both banners exist only in Free builds, created by Initialize; ShowBanners and HideBanners
	/// test appType before touching them.
	/// </summary>
	private GoogleMobileAdBanner _bannerBottom;

	// Game root objects
	public GameObject leftAssemblyLine;
	public GameObject rightAssemblyLine;
	public GameObject topAssemblyLine;
	public GameObject bottomAssemblyLine;
	public GameObject TapHereLeft;
	public GameObject TapHereRight;
	public GameObject StartScreen;
	public GameObject ScoreBord;

	public GameObject PersonalBest;

	public TextMesh ScoreText;
	public TextMesh HighScoreScoreTextOriginal;
	public TextMesh HighScoreScoreTextArcade;
	public TextMesh HighScoreScoreTextBroken;

	public GameObject SpeedUpSprite;
	public GameObject MaxSpeedSprite;
	public ParticleEmitter MaxSpeedParticle;

	// End game
	public GameObject PlayAgainButton;
	public GameObject MainMenuButton;
	public GameObject ShareButton;

	// Game variables
	private int _score;
	private GameMode _mode;
	/// <summary>
	/// Changed only by Initialize and the OnUpdateSpeed tween callback, so every other speed change
	/// has to go through SetSpeed.
	/// </summary>
	private float _gameSpeed;
	/// <summary>
	/// True while the speed-up sprite animates in and out; cleared by OnCompleteHideSpeedUp, so
	/// speed-ups that overlap play the animation once.
	/// </summary>
	private bool _speedingUp;
	/// <summary>
	/// True from StartGame until GameOver; touch handling and Saw hits are ignored while it is
	/// false.
	/// </summary>
	private bool _playing;
	/// <summary>
	/// True from GameOver until an end-screen button is picked; together with _playing it stops
	/// GameOver from running twice in one round.
	/// </summary>
	private bool _endingGame;

	public TapHere TutorialLeft;
	public TapHere TutorialRight;

	// Game balance
	public float StartSpeed = 1.4f;
	public float MaxSpeed = 3f;
	/// <summary>
	/// Original mode raises speed every 15 points to StartSpeed + (score / 15) × 0.2, so with the
	/// default values score 30 gives 1.4 + 2 × 0.2 = 1.8 and score 120 gives 3, the default
	/// MaxSpeed.
	/// </summary>
	private int _speedUpScore = 15;
	private float _speedUpIncrement = 0.2f;

	// Score
	private System.Collections.Generic.List<Sprite> _savedKittens = new System.Collections.Generic.List<Sprite>();

	//
	// Public properties
	//
	public GameMode Mode
	{
		get
		{
			return _mode;
		}
	}

	public float GameSpeed
	{
		get
		{
			return _gameSpeed;
		}
	}

	public bool Playing
	{
		get
		{
			return _playing;
		}
	}

	public bool EndingGame
	{
		get
		{
			return _endingGame;
		}
	}

	//
	// Initialization of the game
	//
	void Start()
	{
		Initialize();

		// The analytics fields must be set before the first TrackScreen below, because baseURL
		// reads them on every call.
		if (appType == ApplicationType.Free)
		{
			// Set the google analytics settings
			FKSingleton<GoogleAnalytics>.Instance.bundleID = "nl.jallemex.CatReadyFree";
			FKSingleton<GoogleAnalytics>.Instance.appName = "Cat Ready Free";
			FKSingleton<GoogleAnalytics>.Instance.propertyID = "YOUR_FREE_PROPERTY_ID";
		}
		else
		{
			// Set the google analytics settings
			FKSingleton<GoogleAnalytics>.Instance.bundleID = "nl.jallemex.CatReady";
			FKSingleton<GoogleAnalytics>.Instance.appName = "Cat Ready";
			FKSingleton<GoogleAnalytics>.Instance.propertyID = "YOUR_PAID_PROPERTY_ID";
		}

		// Track the application start
		FKSingleton<GoogleAnalytics>.Instance.TrackScreen("Start application");
	}

	/// <summary>
	/// Unity passes true when the app goes to the background and false when it returns.
	/// </summary>
	void OnApplicationPause(bool pauseState)
	{
		// Track going to or returning from the background
		if (pauseState)
		{
			FKSingleton<GoogleAnalytics>.Instance.TrackScreen("Send to background");
		}
		else
		{
			FKSingleton<GoogleAnalytics>.Instance.TrackScreen("Return from background");
		}
	}


	void Update()
	{
		// The score label is refreshed every frame rather than at each score change.
		ScoreText.text = _score.ToString();
	}

	/// <summary>
	/// Called once per kitten knocked off a belt. It adds to the score, flags a new personal best
	/// and adjusts speed according to the mode.
	/// </summary>
	void KittenSaved(Sprite savedKitten)
	{
		_score++;

		// New high score
		switch (_mode)
		{
			case GameMode.Original:
				// The stored best is only written in GameOver, so once the score passes it
				// ShowNewHighScore is called again on every later kitten; it only rescales
				// PersonalBest to the same size.
				if (PlayerPrefs.GetInt("highscore") < _score)
				{
					ShowNewHighScore();
				}
				break;
			case GameMode.Arcade:
				if (PlayerPrefs.GetInt("highscorearcade") < _score)
				{
					ShowNewHighScore();
				}		
				break;
			case GameMode.Broken:
				if (PlayerPrefs.GetInt("highscorebroken") < _score)
				{
					ShowNewHighScore();
				}
				break;
		}

		// Add
		_savedKittens.Add(FKSingleton<Data>.Instance.GetNormalSprite(savedKitten));

		// Show speedup
		float newSpeed = 0f;

		switch (_mode)
		{
			case GameMode.Original:
				// A step happens only while below MaxSpeed; once newSpeed reaches it, the value is
				// clamped and the max-speed effect replaces the speed-up one.
				if (_score % _speedUpScore == 0 && _gameSpeed < MaxSpeed)
				{
					newSpeed = StartSpeed + (_score / _speedUpScore) * _speedUpIncrement;
					if (newSpeed >= MaxSpeed)
					{
						newSpeed = MaxSpeed;
						ShowMaxSpeed();
					}
					else
					{
						SpeedUp();
					}
					SetSpeed(newSpeed, 0.5f);
				}
				break;
			case GameMode.Arcade:
				if (_gameSpeed < MaxSpeed)
				{
					// Arcade adds 0.015 per kitten, so with the defaults it takes about 107
					// kittens to climb from 1.4 to 3; the tween is given a time of 0.
					newSpeed = _gameSpeed + 0.015f;
					if (newSpeed >= MaxSpeed)
					{
						newSpeed = MaxSpeed;
						ShowMaxSpeed();
					}
					SetSpeed(newSpeed, 0f);
				}
				break;
			case GameMode.Broken:
				// Broken picks a new uniform speed between StartSpeed and MaxSpeed for each
				// kitten; a random value of 0.5 gives 1.4 + 0.5 × 1.6 = 2.2.
				SetSpeed(StartSpeed + UnityEngine.Random.value*(MaxSpeed - StartSpeed), 0f);
				break;
		}
	}

	/// <summary>
	/// Reached through SendMessage from Saw and AssemblylineBlock.
	/// </summary>
	void GameOver()
	{
		// Saw and AssemblylineBlock may report several hits; only the first one while playing ends
		// the round.
		if (_playing && !_endingGame)
		{
			// Show banners
			ShowBanners();

			// Already shown a tutorial then it should be hidden
			if (TutorialLeft.Visible)
			{
				TutorialLeft.HideTutorial();
			}
			if (TutorialRight.Visible)
			{
				TutorialRight.HideTutorial();
			}

			// From here taps stop reaching the belts; OnTouchPlayAgain is subscribed only once the
			// end screen is in place.
			EasyTouch.On_TouchStart -= OnTouchStart;
			// The belts slow to a stop over a quarter second.
			SetSpeed(0f, 0.25f);

			_playing = false;
			_endingGame = true;
			// The coroutine is started by name, so this string must match the method name
			// EndCurrentGame.
			StartCoroutine("EndCurrentGame");

			// Each mode keeps its own best score under its own PlayerPrefs key; KittenSaved and
			// AnimateInStartScreen read the same keys.
			switch (_mode)
			{
				case GameMode.Original:
					if (PlayerPrefs.GetInt("highscore") < _score)
					{
						PlayerPrefs.SetInt("highscore", _score);
					}
					break;
				case GameMode.Arcade:
					if (PlayerPrefs.GetInt("highscorearcade") < _score)
					{
						PlayerPrefs.SetInt("highscorearcade", _score);
					}
					break;
				case GameMode.Broken:
					if (PlayerPrefs.GetInt("highscorebroken") < _score)
					{
						PlayerPrefs.SetInt("highscorebroken", _score);
					}
					break;
			}

			FKSingleton<GoogleAnalytics>.Instance.TrackScreen("End game " + _mode.ToString());
			FKSingleton<GoogleAnalytics>.Instance.TrackEvent("Game", "Gameover", _mode.ToString(), _score);
		}
	}

	IEnumerator EndCurrentGame()
	{
		yield return new WaitForSeconds(1);

		// Stop the assemblylines
		AnimateOutAssemblylines();

		// And place the scorebord
		AnimateScorebordGameOver();

		// Show the saved kittens
		float startX = -3f;
		// Saved kittens are laid out in rows 1.5 apart starting at (-3, 7.5); an x past 3 wraps to
		// -4 on the next row, so row one holds -3, -1.5, 0, 1.5, 3 and row two holds -4, -2.5, -1,
		// 0.5, 2.
		float startY = 7.5f;

		// Loop through the saved kittens
		for (int i = 0; i < _savedKittens.Count; i++)
		{
			// Create a GameObject
			GameObject newObj = new GameObject();
			newObj.AddComponent<SpriteRenderer>();
			// Each sprite gets a slightly smaller z, so overlapping kittens have a fixed draw
			// order.
			newObj.transform.position = new Vector3(startX, startY, 4.5f - i*0.000001f);
			// The tag lets OnTouchPlayAgain find and destroy these objects.
			newObj.tag = "savedkitten";
			SpriteRenderer sRenderer = newObj.GetComponent<SpriteRenderer>();

			// Set the kitten sprite and animate it
			sRenderer.sprite = _savedKittens[i];
			// Fades each kitten in from transparent over a quarter second.
			iTween.ColorFrom(newObj, iTween.Hash("a", 0, "time", 0.25f));

			// Increase the x
			startX += 1.5f;
			if (startX > 3f)
			{
				startX = -4f;
				startY -= 1.5f;
			}
		}

		yield return new WaitForSeconds(0.25f);

		// And show the end
		AnimateInPlayAgainButton();
		AnimateInShareButton();
		// End-screen taps are handled only after the buttons have been placed.
		EasyTouch.On_TouchStart += OnTouchPlayAgain;
	}

	//
	// Showring and hiding of elements
	//
	void SpeedUp()
	{
		// A speed-up that arrives while the badge is still animating is ignored.
		if (!_speedingUp)
		{
			_speedingUp = true;
			AnimateInSpeedUp();
		}
	}

	/// <summary>
	/// Does nothing if a round is already running; otherwise it resets the round, starts the belts,
	/// subscribes OnTouchStart and only then sets _playing.
	/// </summary>
	void StartGame()
	{
		// When player touches the start screen, hide it and start the game
		if (!_playing)
		{
			// Hide the personal best
			iTween.ScaleTo(PersonalBest, Vector3.zero, 0.5f);

			// Hide the banners that game over showed
			HideBanners();

			// Play buzzer sound
			FKSingleton<SoundManager>.Instance.Buzzer.Play();

			// Clear the saved kittens
			_savedKittens.Clear();

			// Tutorial is showing
			if (!TutorialLeft.Complete || !TutorialRight.Complete)
			{
				// Both tutorials are told when either one is unfinished.
				TutorialLeft.SendMessage("InCompleteTutorial");
				TutorialRight.SendMessage("InCompleteTutorial");
			}

			// Reset the assemblylines and start logic
			leftAssemblyLine.SendMessage("StartSpawn");
			// The right belt starts only once its tutorial is done; before that, OnTouchStart
			// starts it after the left tutorial.
			if (TutorialRight.Complete)
			{
				rightAssemblyLine.SendMessage("StartSpawn");
			}

			// Reset score
			_score = 0;

			AnimateOutStartScreen();
			AnimateInAssemblylines();
			AnimateInScorebord();

			// Paired with the unsubscribe in GameOver, so the handler is attached once per round.
			EasyTouch.On_TouchStart += OnTouchStart;

			// Track game mode
			FKSingleton<GoogleAnalytics>.Instance.TrackScreen("Start game " + _mode.ToString());
			FKSingleton<GoogleAnalytics>.Instance.TrackEvent("Game", "Startgame", _mode.ToString(), 0);

			// Ready to play
			_playing = true;
		}
	}

	void OnTouchStart(Gesture gesture)
	{
		if (_playing)
		{
			// Taps split at half the screen width: the left half swings the left belt's pedal with
			// the bottom line and the right half swings the right belt's with the top line; a tap
			// exactly in the middle goes right here but matches neither tutorial branch below.
			if (TutorialLeft.Complete && TutorialRight.Complete)
			{
				// Swing the tong on both lines
				if (gesture.position.x < Screen.width/2)
				{
					leftAssemblyLine.SendMessage("SwingPedal", bottomAssemblyLine.GetComponent<Assemblyline>(), SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					rightAssemblyLine.SendMessage("SwingPedal", topAssemblyLine.GetComponent<Assemblyline>(), SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				// Show the left tutorial
				if (TutorialLeft.Visible && gesture.position.x < Screen.width/2)
				{
					// Swing left line
					leftAssemblyLine.SendMessage("SwingPedal", bottomAssemblyLine.GetComponent<Assemblyline>(), SendMessageOptions.DontRequireReceiver);
					// Restores StartSpeed after ShowTutorial slowed the game to 0.1.
					SetSpeed(StartSpeed, 0.5f);

					TutorialLeft.CompleteTutorial();

					// And show the right tutorial
					rightAssemblyLine.SendMessage("StartSpawn");
					// The left belt stops spawning after its tutorial so the right tutorial is met
					// alone; both spawn again once the right one is done.
					leftAssemblyLine.SendMessage("StopSpawn");
				}
				else if (TutorialRight.Visible && gesture.position.x > Screen.width/2)
				{
					rightAssemblyLine.SendMessage("SwingPedal", topAssemblyLine.GetComponent<Assemblyline>(), SendMessageOptions.DontRequireReceiver);
					SetSpeed(StartSpeed, 0.5f);

					TutorialRight.CompleteTutorial();
					rightAssemblyLine.SendMessage("StartSpawn");
					leftAssemblyLine.SendMessage("StartSpawn");
				}
			}
		}
	}

	/// <summary>
	/// Slides the four belts into play after a half-second delay; the out positions below match the
	/// off-screen ones set in Initialize.
	/// </summary>
	void AnimateInAssemblylines()
	{
		iTween.MoveTo(leftAssemblyLine, iTween.Hash("time", 0.75f, "x", -2.25f, "delay", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.MoveTo(rightAssemblyLine, iTween.Hash("time", 0.75f, "x", 2.25f, "delay", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.MoveTo(topAssemblyLine, iTween.Hash("time", 0.75f, "y", 2.8f, "delay", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.MoveTo(bottomAssemblyLine, iTween.Hash("time", 0.75f, "y", -2.9, "delay", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
	}

	void AnimateOutAssemblylines()
	{
		iTween.MoveTo(leftAssemblyLine, iTween.Hash("time", 0.75f, "x", -4f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.MoveTo(rightAssemblyLine, iTween.Hash("time", 0.75f, "x", 4f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.MoveTo(topAssemblyLine, iTween.Hash("time", 0.75f, "y", 13f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.MoveTo(bottomAssemblyLine, iTween.Hash("time", 0.75f, "y", -13, "easetype", iTween.EaseType.easeOutQuad));
	}

	void AnimateInPlayAgainButton()
	{
		iTween.MoveTo(PlayAgainButton, iTween.Hash("time", 0.75f, "y", 0, "easetype", iTween.EaseType.easeOutQuad));
		iTween.MoveTo(MainMenuButton, iTween.Hash("time", 0.75f, "y", -1.5f, "easetype", iTween.EaseType.easeOutQuad));
	}

	void AnimateOutPlayAgainButton()
	{
		iTween.MoveTo(PlayAgainButton, iTween.Hash("time", 0.75f, "y", -15, "easetype", iTween.EaseType.easeInBack));
		iTween.MoveTo(MainMenuButton, iTween.Hash("time", 0.75f, "y", -16.5, "easetype", iTween.EaseType.easeInBack));
	}

	void AnimateInShareButton()
	{
	}

	void AnimateOutShareButton()
	{
	}

	/// <summary>
	/// Compares the touched object with each button: the main-menu button clears the round and
	/// brings back the start screen, the play-again button clears it the same way and calls
	/// StartGame at once, and the share button only calls Share.
	/// </summary>
	void OnTouchPlayAgain(Gesture gesture)
	{
		if (gesture.pickObject == MainMenuButton)
		{
			FKSingleton<GoogleAnalytics>.Instance.TrackScreen("Play again " + _mode.ToString());

			EasyTouch.On_TouchStart -= OnTouchPlayAgain;
			// Clearing this flag lets GameOver fire again in the next round.
			_endingGame = false;

			// Reset the old blocks
			foreach (AssemblylineBlock block in FindObjectsOfType<AssemblylineBlock>())
			{
				// Old blocks get fresh random sprites instead of being recreated.
				block.spriteRenderer.sprite = FKSingleton<Data>.Instance.GetRandomSprite();
			}
			GameObject[] kittenSplats = GameObject.FindGameObjectsWithTag("kittensplat");
			for (int i = 0; i < kittenSplats.Length; i++)
			{
				Destroy(kittenSplats[i]);
			}

			// Destroy the animating kittens
			foreach (KittenAnimator kittenAnimator in FindObjectsOfType<KittenAnimator>())
			{
				Destroy(kittenAnimator.gameObject);
			}

			// Destroy the saved kittens
			GameObject[] oldSavedKittens = GameObject.FindGameObjectsWithTag("savedkitten");
			for (int i = 0; i < oldSavedKittens.Length; i++)
			{
				Destroy(oldSavedKittens[i]);
			}

			AnimateOutPlayAgainButton();
			AnimateOutShareButton();
			AnimateOutScorebord();
			AnimateInStartScreen();
			// The belts run again at StartSpeed behind the start screen.
			SetSpeed(StartSpeed, 0.25f);
		}
		else if (gesture.pickObject == PlayAgainButton)
		{
			FKSingleton<GoogleAnalytics>.Instance.TrackScreen("Back to main menu " + _mode.ToString());

			EasyTouch.On_TouchStart -= OnTouchPlayAgain;
			_endingGame = false;

			// Reset the old blocks
			foreach (AssemblylineBlock block in FindObjectsOfType<AssemblylineBlock>())
			{
				block.spriteRenderer.sprite = FKSingleton<Data>.Instance.GetRandomSprite();
			}
			GameObject[] kittenSplats = GameObject.FindGameObjectsWithTag("kittensplat");
			for (int i = 0; i < kittenSplats.Length; i++)
			{
				Destroy(kittenSplats[i]);
			}

			// Destroy the animating kittens
			foreach (KittenAnimator kittenAnimator in FindObjectsOfType<KittenAnimator>())
			{
				Destroy(kittenAnimator.gameObject);
			}

			// Destroy the saved kittens
			GameObject[] oldSavedKittens = GameObject.FindGameObjectsWithTag("savedkitten");
			for (int i = 0; i < oldSavedKittens.Length; i++)
			{
				Destroy(oldSavedKittens[i]);
			}

			AnimateOutPlayAgainButton();
			AnimateOutShareButton();
			AnimateOutScorebord();
			SetSpeed(StartSpeed, 0.25f);
			// _playing is already false from GameOver, so StartGame runs its full reset.
			StartGame();
		}
		else if (gesture.pickObject == ShareButton)
		{
			FKSingleton<Share>.Instance.StartShare();
		}
	}

	void AnimateOutScorebord()
	{
		iTween.MoveTo(ScoreBord, iTween.Hash("time", 0.75f, "y", 15, "easetype", iTween.EaseType.easeOutQuad));
	}

	void AnimateInScorebord()
	{
		iTween.MoveTo(ScoreBord, iTween.Hash("time", 0.75f, "y", 6.5, "delay", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
	}

	void AnimateScorebordGameOver()
	{
		iTween.MoveTo(ScoreBord, iTween.Hash("time", 0.75f, "y", 2.5, "easetype", iTween.EaseType.easeOutQuad));
	}

	void AnimateOutStartScreen()
	{
		iTween.MoveTo(StartScreen, iTween.Hash("time", 0.75f, "y", -20, "easetype", iTween.EaseType.easeInBack));
	}

	void AnimateInStartScreen()
	{
		// GetInt returns 0 for a key that was never saved, so a mode that was never played shows
		// 0.
		HighScoreScoreTextOriginal.text = PlayerPrefs.GetInt("highscore").ToString();
		HighScoreScoreTextArcade.text = PlayerPrefs.GetInt("highscorearcade").ToString();
		HighScoreScoreTextBroken.text = PlayerPrefs.GetInt("highscorebroken").ToString();
		StartScreen.SendMessage("Enable");
		iTween.MoveTo(StartScreen, iTween.Hash("time", 0.75f, "y", 0, "delay", 0.75f, "easetype", iTween.EaseType.easeOutBack));
	}

	void AnimateOutSpeedUp()
	{
		// The speed-up badge chains its steps: AnimateInSpeedUp ends in OnCompleteShowSpeedUp,
		// which calls this method, and this one ends in OnCompleteHideSpeedUp, which clears
		// _speedingUp; oncompletetarget sends the callbacks to this object rather than to the
		// sprite.
		iTween.ScaleTo(SpeedUpSprite, iTween.Hash("delay", 0.25f, "time", 0.6f, "x", 0, "y", 0, "z", 0, "oncomplete", "OnCompleteHideSpeedUp", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeInBack));
		iTween.RotateFrom(SpeedUpSprite, new Vector3(0f, 0f, 180f), 0.6f);
	}

	void AnimateInSpeedUp()
	{
		iTween.ScaleTo(SpeedUpSprite, iTween.Hash("time", 0.6f, "x", 0.45, "y", 0.45, "z", 1, "oncomplete", "OnCompleteShowSpeedUp", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeOutBack));
		iTween.RotateFrom(SpeedUpSprite, iTween.Hash("time", 0.6f, "delay", 0.2f, "z", 180f));
	}

	void ShowMaxSpeed()
	{
		// The max-speed effect starts the particles and scales the sprite in, then
		// OnCompleteShowMaxSpeed stops the particles and scales the sprite out after 1.5 seconds.
		MaxSpeedParticle.emit = true;
		iTween.ScaleTo(MaxSpeedSprite, iTween.Hash("delay", 0.2f, "time", 0.6f, "x", 1, "y", 1, "z", 1, "oncomplete", "OnCompleteShowMaxSpeed", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeOutBack));
	}

	void OnCompleteHideSpeedUp()
	{
		_speedingUp = false;
	}

	void OnCompleteShowMaxSpeed()
	{
		MaxSpeedParticle.emit = false;
		iTween.ScaleTo(MaxSpeedSprite, iTween.Hash("delay", 1.5f, "time", 0.6f, "x", 0, "y", 0, "z", 0, "easetype", iTween.EaseType.easeInBack, "oncomplete", "OnCompleteHideMaxSpeed", "oncompletetarget", gameObject));
	}

	void OnCompleteHideMaxSpeed()
	{

	}

	void OnCompleteShowSpeedUp()
	{
		AnimateOutSpeedUp();
	}

	void OnTouchSpeedUp(Gesture gesture)
	{
	}

	void ShowNewHighScore()
	{
		// StartGame scales PersonalBest back to zero.
		iTween.ScaleTo(PersonalBest, iTween.Hash("time", 0.5f, "x", 0.5f, "y", 0.5f, "z", 0.5f, "easetype", iTween.EaseType.easeOutBack));
	}

	void ShowBanners()
	{
		if (appType == ApplicationType.Free)
		{
			_bannerTop.Show();
			_bannerBottom.Show();
		}
	}

	void HideBanners()
	{
		if (appType == ApplicationType.Free)
		{
			_bannerTop.Hide();
			_bannerBottom.Hide();
		}
	}

	//
	// Private methods
	//
	void Initialize()
	{
		if (appType == ApplicationType.Free)
		{
			// Create the banners
			GoogleMobileAd.Init("YOUR_AD_UNIT_ID_1", "YOUR_AD_UNIT_ID_2");
			// ShowBanners at game over and HideBanners in StartGame are the only calls here that
			// toggle these banners.
			_bannerTop = GoogleMobileAd.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
			_bannerBottom = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
		}
		
		// Set the initial values
		leftAssemblyLine.transform.position = new Vector3(-4f, 0f, 3f);
		// These off-screen positions are the same ones that AnimateOutAssemblylines and the other
		// out animations return to.
		rightAssemblyLine.transform.position = new Vector3(4f, 0f, 3f);
		topAssemblyLine.transform.position = new Vector3(0f, 13f, 4f);
		bottomAssemblyLine.transform.position = new Vector3(0f, -13f, 4f);
		// The left belt spawns from the start, behind the start screen.
		leftAssemblyLine.SendMessage("StartSpawn");

		PlayAgainButton.transform.position = new Vector3(0f, -15f, 0f);
		MainMenuButton.transform.position = new Vector3(0f, -16.5f, 0f);

		StartScreen.transform.position = new Vector3(0f, -20f, 0f);
		ScoreBord.transform.position = new Vector3(0f, 15f, 0f);

		PersonalBest.transform.localScale = Vector3.zero;

		SpeedUpSprite.transform.localScale = new Vector3(0f, 0f, 0f);
		SpeedUpSprite.transform.position = new Vector3(0f, 0f, 0f);

		MaxSpeedSprite.transform.localScale = new Vector3(0f, 0f, 0f);
		MaxSpeedSprite.transform.position = new Vector3(0f, 0f, 0f);

		AnimateInStartScreen();
		
		// This is the starting speed before any tween; StartGame leaves it unchanged.
		_gameSpeed = StartSpeed;
	}

	void SetSpeed(float newSpeed, float time = 0.25f)
	{
		// Tweens from the current _gameSpeed to newSpeed over time seconds, with iTween calling
		// OnUpdateSpeed on this object at each step.
		iTween.ValueTo(gameObject, iTween.Hash("from", _gameSpeed, "to", newSpeed, "onupdate", "OnUpdateSpeed", "time", time));
	}

	void OnUpdateSpeed(float newSpeed)
	{
		_gameSpeed = newSpeed;
	}

	void ShowTutorial(Assemblyline line)
	{
		// The sign of the line's x picks the side, and the matching tutorial shows while the game
		// slows to 0.1; a line at exactly x 0 does neither.
		if (line.transform.position.x < 0f)
		{
			SetSpeed(0.1f, 0.25f);
			TutorialLeft.ShowTutorial();
		}
		else if (line.transform.position.x > 0f)
		{
			SetSpeed(0.1f, 0.25f);
			TutorialRight.ShowTutorial();
		}
	}

	/// <summary>
	/// This is the only writer of _mode; without a call it stays Original, the enum's first value.
	/// </summary>
	void SetGameMode(GameMode mode)
	{
		_mode = mode;
	}
}
