/*
 * Drives the game's own objects through Play's launch, tap and wait helpers, and checks the rules
 * play relies on: sprite lookups, random spawns, belts, hints, speed-ups, best scores, the end
 * screen and the saw. Each test launches, sends the game's own messages, mostly KittenSaved and
 * GameOver, then reads fields, PlayerPrefs or captured output.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that play rests on, through the game's own classes in the start's scene.
/// </summary>
public class RulesTests : Play
{
	/// <summary>
	/// Saves arrive one game step apart, so each is handled separately; with no sprite given, the
	/// first kitten is used.
	/// </summary>
	void Saved(int count, Sprite kitten = null)
	{
		for (int i = 0; i < count; i++)
		{
			game.SendMessage("KittenSaved", kitten ?? data.Kittens[0]);
			scene.Wait(1f / GameScene.StepsPerSecond);
		}
	}

	/// <summary>
	/// The two-second wait lets the end screen fill before it is read.
	/// </summary>
	void EndGame()
	{
		game.SendMessage("GameOver");
		scene.Wait(2f);
	}

	[Fact]
	public void DataMapsAKittenAndItsScaredFaceAlikeAndFoodToItsSplat()
	{
		Launch();
		// Either face of a kitten must resolve to the same index in every table.
		foreach (Sprite kitten in new[] { data.Kittens[1], data.KittensScared[1] })
		{
			Assert.True(data.IsKitten(kitten));
			Assert.Same(data.Kittens[1], data.GetNormalSprite(kitten));
			Assert.Same(data.KittensScared[1], data.GetScaredSprite(kitten));
			Assert.Same(data.KittenSplat[1], data.GetKittenSplat(kitten));
		}
		Sprite food = data.Foods[2];
		Assert.False(data.IsKitten(food));
		// Food gets null from each kitten lookup, but its splat comes from FoodSplats at its own
		// index.
		Assert.Null(data.GetNormalSprite(food));
		Assert.Null(data.GetScaredSprite(food));
		Assert.Null(data.GetKittenSplat(food));
		Assert.Same(data.FoodSplats[2], data.GetFoodSplat(food));
	}

	[Fact]
	public void RandomSpritesAreFoodInTheMenuKittensInTheTutorialAndNeverTwoKittensInARow()
	{
		Launch();
		// 400 draws with one fixed previous sprite, so a single stray sprite fails the rule.
		Func<Sprite, Sprite[]> draw = previous => Enumerable.Range(0, 400).Select(i => data.GetRandomSprite(previous)).ToArray();
		Assert.All(draw(data.Foods[0]), s => Assert.Contains(s, data.Foods));
		Tap(menu.ButtonOriginal);
		// While the tutorial is pending, every draw is a kitten.
		Assert.All(draw(data.Foods[0]), s => Assert.Contains(s, data.Kittens));

		game.TutorialLeft.CompleteTutorial();
		game.TutorialRight.CompleteTutorial();
		// After a kitten, even a scared one, only food follows.
		Assert.All(draw(data.KittensScared[0]), s => Assert.Contains(s, data.Foods));
		// 60 to 140 kittens out of 400 is a share between 15% and 35%.
		Assert.InRange(draw(null).Count(data.IsKitten), 60, 140);
	}

	[Fact]
	public void BeltsRecycleTheirBlocksWithoutGapsInBothDirections()
	{
		Launch();
		scene.Wait(20f);
		foreach (GameObject line in new[] { left, right })
		{
			float[] ys = line.GetComponentsInChildren<AssemblylineBlock>().Select(b => b.transform.localPosition.y).OrderBy(y => y).ToArray();
			// After twenty seconds, each belt still holds 17 blocks, one unit apart to three
			// decimals.
			Assert.Equal(17, ys.Length);
			Assert.All(ys.Skip(1).Zip(ys, (a, b) => a - b), gap => Assert.Equal(1f, gap, 3));
		}
	}

	[Fact]
	public void TutorialHintsKeepTheirSideAndTheirFlags()
	{
		Launch();
		TapHere hint = game.TutorialRight;
		// Hidden, the right hint sits at x 15; shown, at x 4, mirrored by the left one at -4.
		Assert.Equal(15f, hint.transform.position.x);
		hint.ShowTutorial();
		Assert.True(hint.Visible);
		Assert.Equal(4f, hint.transform.position.x);
		hint.HideTutorial();
		// Hiding clears both flags; completing also hides, and InCompleteTutorial clears only
		// Complete.
		Assert.False(hint.Visible || hint.Complete);
		Assert.Equal(15f, hint.transform.position.x);

		hint.ShowTutorial();
		hint.CompleteTutorial();
		Assert.True(hint.Complete && !hint.Visible);
		hint.InCompleteTutorial();
		Assert.False(hint.Complete);
		Assert.Equal(15f, hint.transform.position.x);

		game.TutorialLeft.ShowTutorial();
		Assert.Equal(-4f, game.TutorialLeft.transform.position.x);
	}

	[Fact]
	public void OriginalSpeedsUpEveryFifteenSavesToTheTopSpeed()
	{
		Launch();
		// Fourteen saves are one short of a speed-up; the 0.7 second waits let animations settle.
		Saved(14);
		scene.Wait(0.7f);
		Assert.Equal(game.StartSpeed, game.GameSpeed, 3);
		Assert.Equal(0f, game.SpeedUpSprite.transform.localScale.x);

		for (int step = 1; step <= 9; step++)
		{
			// Step 1 adds the fifteenth save, later steps fifteen more, so step n expects
			// StartSpeed plus n times 0.2, capped at MaxSpeed.
			Saved(step == 1 ? 1 : 15);
			scene.Wait(0.7f);
			Assert.Equal(Math.Min(game.StartSpeed + step * 0.2f, game.MaxSpeed), game.GameSpeed, 3);
			if (step == 1) Assert.Equal(0.45f, game.SpeedUpSprite.transform.localScale.x, 3);
			if (step == 8) Assert.True(game.MaxSpeedSprite.transform.localScale.x > 0.9f);
		}
		// Staying at the cap must not turn the particle on again.
		Assert.Single(output.ToString().Split('\n'), "particles MaxSpeedParticle: on");
	}

	[Fact]
	public void ArcadeAddsAStepOnEverySaveUpToTheTopSpeed()
	{
		Launch(Game.ApplicationType.Paid);
		game.SendMessage("SetGameMode", Game.GameMode.Arcade);
		Saved(1);
		// At 0.015 per save, 107 saves reach MaxSpeed, with no speed-up badge shown.
		Assert.Equal(game.StartSpeed + 0.015f, game.GameSpeed, 4);

		Saved(106);
		Assert.Equal(game.MaxSpeed, game.GameSpeed);
		Assert.Contains("particles MaxSpeedParticle: on", output.ToString());
		Assert.Equal(0f, game.SpeedUpSprite.transform.localScale.x);
	}

	[Fact]
	public void BrokenPicksSpeedsBetweenTheStartAndTheTopSpeed()
	{
		Launch(Game.ApplicationType.Paid);
		game.SendMessage("SetGameMode", Game.GameMode.Broken);
		float[] speeds = Enumerable.Range(0, 40).Select(i => { Saved(1); return game.GameSpeed; }).ToArray();

		Assert.All(speeds, s => Assert.InRange(s, game.StartSpeed, game.MaxSpeed));
		// More than 30 distinct values among 40 saves.
		Assert.True(speeds.Distinct().Count() > 30);
	}

	[Fact]
	public void EachModeKeepsItsBestOnlyWhenBeaten()
	{
		// An arcade best of 5 survives a run of 3 and yields to 6; Original's key stays 0.
		PlayerPrefs.SetInt("highscorearcade", 5);
		Launch(Game.ApplicationType.Paid);
		foreach ((Game.GameMode mode, int saves) in new[] { (Game.GameMode.Arcade, 3), (Game.GameMode.Arcade, 6), (Game.GameMode.Broken, 2) })
		{
			game.SendMessage("SetGameMode", mode);
			game.SendMessage("StartGame");
			Saved(saves);
			EndGame();
			Tap(game.MainMenuButton);
			if (saves == 3) Assert.Equal(5, PlayerPrefs.GetInt("highscorearcade"));
		}
		Assert.Equal(6, PlayerPrefs.GetInt("highscorearcade"));
		Assert.Equal(2, PlayerPrefs.GetInt("highscorebroken"));
		Assert.Equal(0, PlayerPrefs.GetInt("highscore"));
	}

	[Fact]
	public void SavedKittensAreLaidOutInRowsOnTheEndScreen()
	{
		Launch();
		Tap(menu.ButtonOriginal);
		Saved(7, data.KittensScared[2]);
		EndGame();

		GameObject[] saved = GameObject.FindGameObjectsWithTag("savedkitten");
		// Rows of five, 1.5 apart at y 7.5; the sixth kitten starts a row 1.5 lower at x -4, and
		// scared faces show their normal sprite.
		Assert.Equal("(-3, 7.5) (-1.5, 7.5) (0, 7.5) (1.5, 7.5) (3, 7.5) (-4, 6) (-2.5, 6)",
			string.Join(" ", saved.Select(k => $"({k.transform.position.x}, {k.transform.position.y})")));
		Assert.All(saved, k => Assert.Same(data.Kittens[2], k.GetComponent<SpriteRenderer>().sprite));
	}

	[Fact]
	public void GameOverHappensOnceHoweverOftenItIsReached()
	{
		Launch();
		Tap(menu.ButtonOriginal);
		Saved(2);
		// Three GameOvers in all, yet one banner and two saved kittens.
		game.SendMessage("GameOver");
		game.SendMessage("GameOver");
		EndGame();

		Assert.Single(output.ToString().Split('\n'), "ad banner shown: UpperCenter");
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("savedkitten").Length);
	}

	[Fact]
	public void AKittenAtTheSawEndsTheGameBloodily()
	{
		Launch();
		Tap(menu.ButtonOriginal);
		Until(() => game.TutorialLeft.Visible);
		Until(() => !game.Playing);
		scene.Wait(0.5f);

		Assert.Same(data.BladeBlood, left.GetComponentsInChildren<Saw>()[0].Blade.sprite);
		// Carriage returns are dropped so the saw sound directly precedes the splat whatever the
		// line endings.
		Assert.Contains("sound: SawBlade\nsound: Splat", output.ToString().Replace("\r", ""));
		Assert.False(game.TutorialLeft.Visible);
		Assert.Equal(-15f, game.TapHereLeft.transform.position.x);
		KatExplode splat = GameObject.FindGameObjectsWithTag("kittensplat").Single().GetComponent<KatExplode>();
		Assert.Contains(splat.Parts, part => part.transform.localPosition.y > 0.5f);
	}
}
