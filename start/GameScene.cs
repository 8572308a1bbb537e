// The host's part: builds in code the objects, components and field values that the game's scene
// held, and runs the engine's loop. Art and sound are named blank placeholders. The camera is
// portrait, 16 world units tall, centred on the origin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class GameScene
{
	/// <summary>
	/// Wait turns seconds into a whole count of steps of 1/60 second each, so game time only ever
	/// moves in steps of that size.
	/// </summary>
	public const int StepsPerSecond = 60;

	/// <summary>
	/// Every script, field and prefab is set here before any step runs. Start and Update first
	/// reach the scripts on the first Engine.Step, so all fields must be in place by then. The
	/// returned GameScene holds no state of its own; everything lives in Engine's static scene.
	/// </summary>
	public static GameScene Build(Game.ApplicationType appType)
	{
		// Clears what an earlier build left in the same process; without it the old scripts would
		// keep getting Update and old handlers would still hear touches.
		Engine.Reset();

		var analytics = new GameObject("GoogleAnalytics").AddComponent<GoogleAnalytics>();
		analytics.appVersion = "1.0";

		var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
		sound.BackgroundSource = Audio(Make("BackgroundSource", sound.transform, 0, 0), "Music");
		sound.Splat = Audio(Make("Splat", sound.transform, 0, 0), "Splat");
		sound.Buzzer = Audio(Make("Buzzer", sound.transform, 0, 0), "Buzzer");
		sound.KittenAudios = new[] { new AudioClip("Meow1"), new AudioClip("Meow2"), new AudioClip("Meow3") };

		var data = new GameObject("Data").AddComponent<Data>();
		data.Foods = Sprites("Fish", "Milk", "Sausage", "Cheese");
		data.FoodSplats = Sprites("FishSplat", "MilkSplat", "SausageSplat", "CheeseSplat");
		data.Kittens = Sprites("Kitten1", "Kitten2", "Kitten3");
		data.KittensScared = Sprites("Kitten1Scared", "Kitten2Scared", "Kitten3Scared");
		data.BladeNormal = new Sprite("BladeNormal");
		data.BladeBlood = new Sprite("BladeBlood");
		// One splat prefab per kitten sprite, in the same order as Kittens. Each has three part
		// children whose sprites are named after the kitten, e.g. Kitten2Part1 to Kitten2Part3.
		// Parts points at those children, so Instantiate remaps it to each copy's own parts.
		data.KittenSplat = data.Kittens.Select(kitten =>
		{
			var splat = new GameObject(kitten.name + "Splat") { tag = "kittensplat" };
			splat.AddComponent<KatExplode>().Parts = Enumerable.Range(1, 3)
				.Select(i => Picture(Make("Part", splat.transform, 0, 0), kitten.name + "Part" + i).gameObject).ToArray();
			return Prefab(splat);
		}).ToList();
		var animator = new GameObject("KittenAnimator").AddComponent<KittenAnimator>();
		// Picture with null leaves the renderer without a sprite, and Look skips it until a script
		// sets one.
		animator.spriteRenderer = Picture(animator.gameObject, null);
		animator.audioSource = animator.gameObject.AddComponent<AudioSource>();
		data.KittenAnimator = Prefab(animator.gameObject);

		new GameObject("Share").AddComponent<Share>();

		// The 0.8 by 0.8 trigger box sits on the tagged root and the sprite on a child, so trigger
		// messages go to the root's scripts.
		var block = new GameObject("Block") { tag = "assemblylineblock" };
		block.AddComponent<AssemblylineBlock>().spriteRenderer = Picture(Make("BlockSprite", block.transform, 0, 0), null);
		Box(block, 0.8f, 0.8f, true);
		Prefab(block);
		var segment = new GameObject("BeltSegment");
		Picture(segment, "Belt");
		Prefab(segment);

		var game = new GameObject("Game").AddComponent<Game>();
		game.appType = appType;
		// TapHereLeft and TapHereRight are the same objects as the two tutorials, held as
		// GameObjects.
		game.TutorialLeft = Tutorial("TapHereLeft", -4f);
		game.TutorialRight = Tutorial("TapHereRight", 4f);
		game.TapHereLeft = game.TutorialLeft.gameObject;
		game.TapHereRight = game.TutorialRight.gameObject;
		// The side belts stand at x -4 and 4. The cross belts lie at y 13 and -13, outside the
		// visible band from -8 to 8.
		game.leftAssemblyLine = SideLine("leftAssemblyLine", -4f, AssemblylineDirection.Down, game.TutorialLeft, block);
		game.rightAssemblyLine = SideLine("rightAssemblyLine", 4f, AssemblylineDirection.Up, game.TutorialRight, block);
		game.topAssemblyLine = CrossLine("topAssemblyLine", 13f, AssemblylineDirection.Down, segment);
		game.bottomAssemblyLine = CrossLine("bottomAssemblyLine", -13f, AssemblylineDirection.Up, segment);

		// The start screen starts at y -20, below the visible band, so Look lists none of its
		// sprites until a script moves it; ButtonOriginal, for one, sits at world y -17.5.
		var menu = Make("StartScreen", null, 0, -20).AddComponent<StartScreen>();
		// The buttons are 1.5 apart and their boxes 1 tall, so no two boxes overlap: ButtonArcade
		// spans local y 0.5 to 1.5, ButtonOriginal 2 to 3.
		menu.ButtonOriginal = Button("ButtonOriginal", menu.transform, 2.5f);
		menu.ButtonArcade = Button("ButtonArcade", menu.transform, 1f);
		menu.ButtonBroken = Button("ButtonBroken", menu.transform, -0.5f);
		menu.GetFullVersion = Button("GetFullVersion", menu.transform, -2.5f);
		menu.SoundButton = Button("SoundButton", menu.transform, -4.5f);
		menu.SoundOnSprite = Picture(Make("SoundOnSprite", menu.SoundButton.transform, 0, 0), "SoundOn").gameObject;
		menu.SoundOffSprite = Picture(Make("SoundOffSprite", menu.SoundButton.transform, 0, 0), "SoundOff").gameObject;
		game.StartScreen = menu.gameObject;
		// Each high score text sits 2.2 to the right of its button's centre, at the same height.
		game.HighScoreScoreTextOriginal = Text("HighScoreOriginal", menu.transform, 2.2f, 2.5f);
		game.HighScoreScoreTextArcade = Text("HighScoreArcade", menu.transform, 2.2f, 1f);
		game.HighScoreScoreTextBroken = Text("HighScoreBroken", menu.transform, 2.2f, -0.5f);

		// ScoreBord and the end-of-game buttons also start outside the visible band, at y 15 and
		// from -15 down to -30.
		game.ScoreBord = Make("ScoreBord", null, 0, 15);
		game.ScoreText = Text("ScoreText", game.ScoreBord.transform, 0, 0);
		game.PersonalBest = Picture(Make("PersonalBest", game.ScoreBord.transform, 0, -1), "PersonalBest").gameObject;
		game.SpeedUpSprite = Picture(new GameObject("SpeedUpSprite"), "SpeedUp").gameObject;
		game.MaxSpeedSprite = Picture(new GameObject("MaxSpeedSprite"), "MaxSpeed").gameObject;
		game.MaxSpeedParticle = new GameObject("MaxSpeedParticle").AddComponent<ParticleEmitter>();
		game.PlayAgainButton = Button("PlayAgainButton", null, -15f);
		game.MainMenuButton = Button("MainMenuButton", null, -16.5f);
		game.ShareButton = Button("ShareButton", null, -30f);
		return new GameScene();
	}

	/// <summary>
	/// A belt that runs the blocks past its pedal's trigger, then to its saw. The left one runs
	/// down, the right one up; each trigger holds at most one block, as the blocks' boxes are
	/// 0.8 apart by 0.2 and the triggers 0.1 tall.
	/// </summary>
	static GameObject SideLine(string name, float x, AssemblylineDirection direction, TapHere tutorial, GameObject block)
	{
		// side is +1 for an up belt and -1 for a down belt, and it mirrors every y below. The
		// right (up) belt gets its pedal trigger at local y 4.5 and its saw at 6.5; the left
		// (down) belt gets them at -4.5 and -6.5.
		float side = direction == AssemblylineDirection.Up ? 1f : -1f;
		// At z 3, when a tap point lies in several boxes, Touch picks the lowest z, so a button at
		// z 0 wins over this line's trigger.
		GameObject line = Make(name, null, x, 0, 3);
		line.tag = "assemblyline";
		// The belt's ends lie at local y ±8.5, past the saws at ±6.5.
		Assemblyline belt = Belt(line, direction, block, 8.5f);
		belt.Tutorial = tutorial;
		line.AddComponent<AssemblylinePedal>().Pedal = Picture(Make("Pedal", line.transform, 0.8f * side, 4.5f * side), "Pedal").gameObject;
		// The pedal trigger belongs to the line object itself, moved by its offset to the pedal's
		// height, so the line's scripts receive its trigger messages rather than the Pedal child.
		Box(line, 0.5f, 0.1f, true).offset = new Vector2(0, 4.5f * side);

		GameObject sawObject = Make("Saw", line.transform, 0, 6.5f * side);
		// Only the up belt's saw is turned, by 180 degrees about z; the down belt's keeps zero
		// rotation.
		sawObject.transform.localRotation = Quaternion.Euler(0, 0, side > 0 ? 180 : 0);
		Saw saw = sawObject.AddComponent<Saw>();
		saw.Blade = Picture(Make("Blade", sawObject.transform, 0, 0), "BladeNormal");
		saw.BladeAudio = Audio(sawObject, "SawBlade");
		// This trigger is on the Saw object, so the Saw script receives its trigger messages.
		Box(sawObject, 0.5f, 0.1f, true);
		return line;
	}

	/// <summary>
	/// A belt across the screen, turned 90 degrees, that carries saved kittens off; its segments
	/// have no collider, so they enter no trigger of the side belts.
	/// </summary>
	static GameObject CrossLine(string name, float y, AssemblylineDirection direction, GameObject segment)
	{
		GameObject line = Make(name, null, 0, y, 4);
		// Turning 90 degrees about z lays the belt's local y along world -x. On the top line
		// StartPoint, at local (0, 5), lands at world (-5, 13) and EndPoint at (5, 13).
		line.transform.localRotation = Quaternion.Euler(0, 0, 90);
		Belt(line, direction, segment, 5f);
		return line;
	}

	static Assemblyline Belt(GameObject line, AssemblylineDirection direction, GameObject prefab, float halfLength)
	{
		Assemblyline belt = line.AddComponent<Assemblyline>();
		belt.BlockPrefab = prefab;
		belt.BlockSize = 1f;
		belt.direction = direction;
		// StartPoint is always at +halfLength on local y and EndPoint at -halfLength, whatever the
		// direction.
		belt.StartPoint = Make("StartPoint", line.transform, 0, halfLength).transform;
		belt.EndPoint = Make("EndPoint", line.transform, 0, -halfLength).transform;
		return belt;
	}

	static TapHere Tutorial(string name, float x)
	{
		// The hint and its child have no collider here, so a tap can't pick them.
		GameObject hint = Make(name, null, x, -2.6f, -5);
		hint.AddComponent<TapHere>().TapHereButton = Picture(Make("TapHereButton", hint.transform, 0, 0), "TapHere").gameObject;
		return hint.GetComponent<TapHere>();
	}

	static GameObject Button(string name, Transform parent, float y)
	{
		// The sprite takes the button's own name. The 3 by 1 box is not a trigger, so two buttons
		// alone raise no trigger messages between them; it serves Touch's pick.
		GameObject button = Picture(Make(name, parent, 0, y), name).gameObject;
		Box(button, 3f, 1f, false);
		return button;
	}

	static GameObject Make(string name, Transform parent, float x, float y, float z = 0f)
	{
		// The parent is set before localPosition because the parent setter keeps the world
		// position. Setting localPosition first would leave the object at those numbers in world
		// space, not relative to the parent.
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Prefab(GameObject go)
	{
		// MakePrefab takes the object and its children out of the scene: they get no Start or
		// Update and FindObjectsOfType won't list them. Only copies made by Instantiate are live.
		Engine.MakePrefab(go);
		return go;
	}

	static List<Sprite> Sprites(params string[] names)
	{
		return names.Select(n => new Sprite(n)).ToList();
	}

	static SpriteRenderer Picture(GameObject go, string sprite)
	{
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = sprite == null ? null : new Sprite(sprite);
		return renderer;
	}

	static AudioSource Audio(GameObject go, string clip)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = new AudioClip(clip);
		return source;
	}

	static TextMesh Text(string name, Transform parent, float x, float y)
	{
		return Make(name, parent, x, y).AddComponent<TextMesh>();
	}

	static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// Steps the loop, 60 steps to a second of game time.
	/// </summary>
	public void Wait(float seconds)
	{
		// Rounds seconds*60 to the nearest step count: 0.1 gives 6 steps, 0.01 gives 1 (0.6
		// rounded), and 0.005 gives none. Zero or negative time steps nothing.
		for (int i = (int)Math.Round(seconds * StepsPerSecond); i > 0; i--)
		{
			Engine.Step(1f / StepsPerSecond);
		}
	}

	/// <summary>
	/// A touch at a screen pixel, origin bottom left, held for 0.1 seconds.
	/// </summary>
	public void Tap(float x, float y)
	{
		// The touched object is picked once, when the finger goes down, and the 0.1 seconds before
		// it lifts are 6 steps. Each pixel is 16/1280 = 0.0125 units, so (40, 640) lands on world
		// (-4, 0), the left belt's x.
		EasyTouch.Touch(new Vector2(x, y), () => Wait(0.1f));
	}

	/// <summary>
	/// Each sprite in view with its object's name, the sprite's name and its place, then every
	/// TextMesh's text.
	/// </summary>
	public string Look()
	{
		// Half the view's width: 8 * 720 / 1280 = 4.5 units.
		float halfWidth = Engine.WorldHeight / 2 * Screen.width / Screen.height;
		IEnumerable<string> sprites = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>()
			.Where(r => r.sprite != null && r.color.a > 0 && r.transform.lossyScale.x != 0 && r.transform.lossyScale.y != 0)
			.Where(r => Math.Abs(r.transform.position.x) <= halfWidth && Math.Abs(r.transform.position.y) <= Engine.WorldHeight / 2)
			.OrderByDescending(r => Math.Round(r.transform.position.y, 1)).ThenBy(r => r.transform.position.x)
			.Select(r => r.name + " " + r.sprite.name + " " + r.transform.position);
		// Texts are listed whether they are in view or not.
		IEnumerable<string> texts = UnityEngine.Object.FindObjectsOfType<TextMesh>().Select(t => t.name + " \"" + t.text + "\" " + t.transform.position);
		return string.Join(Environment.NewLine, sprites.Concat(texts));
	}

	/// <summary>
	/// One command: wait SECONDS, tap X Y (screen pixels, origin bottom left), look, pause, resume.
	/// </summary>
	public void Run(string command)
	{
		// Text after # is dropped, and repeated spaces make no empty words. A blank or
		// comment-only line leaves no words, which the null case ignores. Words past those a
		// command uses are ignored.
		string[] words = command.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Numbers parse with the invariant culture, so 0.5 needs a dot. A word that doesn't parse
		// throws FormatException, which Program's reading loop prints before going on.
		Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
		switch (words.FirstOrDefault())
		{
			case null:
				break;
			case "wait":
				Wait(number(1));
				break;
			case "tap":
				Tap(number(1), number(2));
				break;
			case "look":
				Console.WriteLine(Look());
				break;
			case "pause":
				Engine.Pause(true);
				break;
			case "resume":
				Engine.Pause(false);
				break;
			default:
				Console.Error.WriteLine("unknown command: " + command);
				break;
		}
	}
}
