/*
 * Each test drives the game through the Play base class. Launch builds the scene and waits two
 * seconds. Tap and TapSide turn positions into touches, and Until steps the engine in fixed steps;
 * with save set, it taps any side whose trigger holds a kitten. Results are read from scene
 * objects, PlayerPrefs and the lines printed to output, such as sounds, banners and opened urls.
 * Each test gets a fresh prefs file and the same random seed, so random picks repeat from run to
 * run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each thing the game offers a player, through the scene that the start builds, its
/// loop and touches.
/// </summary>
public class GameTests : Play
{
	[Fact]
	public void FreeStartShowsTheBestsWithTheBeltsRunningAndHiddenBanners()
	{
		// The bests are stored before Launch so the start screen reads them; arcade has no stored
		// value, so it shows 0.
		PlayerPrefs.SetInt("highscore", 12);
		PlayerPrefs.SetInt("highscorebroken", 4);
		Launch();
		Transform block = left.GetComponentsInChildren<AssemblylineBlock>()[0].transform;
		// The block's height is read right after the start, so a change after half a second shows
		// the belts run before any game begins.
		float y = block.position.y;
		scene.Wait(0.5f);

		Assert.NotEqual(y, block.position.y);
		Assert.Equal(0f, game.StartScreen.transform.position.y, 3);
		Assert.Equal(new[] { "12", "0", "4" }, new[] { game.HighScoreScoreTextOriginal.text, game.HighScoreScoreTextArcade.text, game.HighScoreScoreTextBroken.text });
		Assert.True(menu.GetFullVersion != null);
		Assert.Contains("ad banner made, hidden: UpperCenter", output.ToString());
		Assert.Contains("ad banner made, hidden: LowerCenter", output.ToString());
		// Banners are made hidden, and no line saying shown appears yet.
		Assert.DoesNotContain("shown", output.ToString());
	}

	[Fact]
	public void PaidStartHasNoFullVersionButtonNorBanners()
	{
		Launch(Game.ApplicationType.Paid);

		Assert.True(menu.GetFullVersion == null);
		Assert.Equal("YOUR_PAID_PROPERTY_ID", GoogleAnalytics.Instance.propertyID);
		Assert.DoesNotContain("banner", output.ToString());
	}

	[Fact]
	public void OriginalStartsFromTheStartScreen()
	{
		Launch();
		// The check inside runs 0.1 s into the touch; the later check finds the button back at
		// full scale.
		EasyTouch.Touch(Pixel(menu.ButtonOriginal), () =>
		{
			scene.Wait(0.1f);
			Assert.True(menu.ButtonOriginal.transform.localScale.x < 0.99f);
		});
		scene.Wait(1.5f);

		Assert.Contains("sound: Buzzer", output.ToString());
		Assert.True(game.Playing);
		Assert.Equal(Game.GameMode.Original, game.Mode);
		Assert.Equal(1f, menu.ButtonOriginal.transform.localScale.x, 3);
		// Starting moves the start screen down to -20 and draws the belts in from ±4 to ±2.25.
		Assert.Equal(-20f, game.StartScreen.transform.position.y, 3);
		Assert.Equal(-2.25f, left.transform.position.x, 3);
		Assert.Equal(2.25f, right.transform.position.x, 3);
		Assert.Equal(6.5f, game.ScoreBord.transform.position.y, 3);
		Assert.Equal("0", game.ScoreText.text);
	}

	[Fact]
	public void TutorialTeachesTheLeftThenTheRightSideThenBothBeltsSpawn()
	{
		Launch();
		Tap(menu.ButtonOriginal);
		Until(() => game.TutorialLeft.Visible);
		scene.Wait(0.5f);

		Assert.True(KittenIn(left));
		// The tutorial slows the game to 0.1 while the left kitten waits, and the right belt
		// carries no kitten yet.
		Assert.Equal(0.1f, game.GameSpeed, 3);
		// Compared as text, so float differences below the printed precision do not fail the test.
		Assert.Equal(new Vector3(-4, -2.6f, -5).ToString(), game.TapHereLeft.transform.position.ToString());
		Assert.DoesNotContain(right.GetComponentsInChildren<AssemblylineBlock>(), b => data.IsKitten(b.spriteRenderer.sprite));

		TapSide(left);
		// A single tap completes the left step and hides its prompt at once, with no wait.
		Assert.True(game.TutorialLeft.Complete && !game.TutorialLeft.Visible);
		Until(() => game.TutorialRight.Visible);
		Assert.True(KittenIn(right));
		TapSide(right);
		scene.Wait(1f);

		Assert.True(game.TutorialRight.Complete && !game.TutorialRight.Visible);
		Assert.Equal(game.StartSpeed, game.GameSpeed, 3);
		// Save taps kittens as they arrive while both belts are waited on, for up to 30 s.
		Until(() => new[] { left, right }.All(line => line.GetComponentsInChildren<AssemblylineBlock>().Any(b => data.IsKitten(b.spriteRenderer.sprite))), 30, true);
	}

	[Fact]
	public void SavedKittensRideOffAndRaiseTheScorePastTheBest()
	{
		PlayerPrefs.SetInt("highscore", 4);
		StartAfterTutorial();
		scene.Wait(0.6f);
		// The personal-best badge stays at scale 0 while the score is under the stored best of 4.
		Assert.Equal(0f, game.PersonalBest.transform.localScale.x);

		Until(() => score > 4, 60, true);
		scene.Wait(0.1f);
		// The newest kitten is kept so the last check can wait for it to ride off and be
		// destroyed.
		KittenAnimator kitten = Object.FindObjectsOfType<KittenAnimator>().Last();
		scene.Wait(0.6f);

		Assert.Equal(0.5f, game.PersonalBest.transform.localScale.x, 3);
		// One Meow per point.
		Assert.Equal(score, output.ToString().Split('\n').Count(l => l.StartsWith("sound: Meow")));
		Until(() => kitten == null, 20, true);
	}

	[Fact]
	public void ArcadeSpeedsUpOnEverySave()
	{
		// Paid edition, because the free one sends this button to the store.
		StartAfterTutorial(Game.ApplicationType.Paid, () => menu.ButtonArcade);
		scene.Wait(1f);
		Until(() => score > 2, 60, true);
		scene.Wait(0.1f);

		Assert.Equal(Game.GameMode.Arcade, game.Mode);
		// The speed rises 0.015 for each point above 2; for example, a score of 5 gives StartSpeed
		// + 0.045.
		Assert.Equal(game.StartSpeed + 0.015f * (score - 2), game.GameSpeed, 4);
	}

	[Fact]
	public void BrokenPicksARandomSpeedOnEverySave()
	{
		StartAfterTutorial(Game.ApplicationType.Paid, () => menu.ButtonBroken);
		scene.Wait(1f);
		Until(() => score > 2, 60, true);
		scene.Wait(0.1f);

		Assert.Equal(Game.GameMode.Broken, game.Mode);
		// The lower bound lies above StartSpeed, so the random speed has changed from the start.
		Assert.InRange(game.GameSpeed, game.StartSpeed + 0.001f, game.MaxSpeed);
	}

	[Fact]
	public void FreeEditionSendsArcadeAndBrokenToTheStoreAndKeepsTheMenu()
	{
		Launch();
		Tap(menu.ButtonArcade);
		Tap(menu.ButtonBroken);
		// Each locked button opens the store page once, and the game does not start.
		Assert.Equal(2, output.ToString().Split('\n').Count(l => l.StartsWith("open url: https://play.google.com/store/apps/details")));
		Assert.False(game.Playing);

		Tap(menu.ButtonOriginal);
		Assert.True(game.Playing);
		Assert.Equal(Game.GameMode.Original, game.Mode);
	}

	[Fact]
	public void HittingFoodEndsTheGameWithTheEndScreen()
	{
		StartAfterTutorial();
		// Saving stays on while this waits for hittable food in the left trigger.
		Until(() => InTrigger(left) is AssemblylineBlock b && b.CanHit && data.Foods.Contains(b.spriteRenderer.sprite), 60, true);
		AssemblylineBlock food = InTrigger(left);
		// The splat is looked up before the tap, which swaps the food's sprite.
		Sprite splat = data.GetFoodSplat(food.spriteRenderer.sprite);
		TapSide(left);

		Assert.False(game.Playing);
		Assert.Same(splat, food.spriteRenderer.sprite);
		Assert.Contains("sound: Splat", output.ToString());
		Assert.Contains("ad banner shown: UpperCenter", output.ToString());
		Assert.Equal(score, PlayerPrefs.GetInt("highscore"));
		scene.Wait(2f);

		// Two seconds later the end screen is in place: the belts are back at ±4 and the board is
		// lowered.
		Assert.Equal(-4f, left.transform.position.x, 3);
		Assert.Equal(4f, right.transform.position.x, 3);
		Assert.Equal(2.5f, game.ScoreBord.transform.position.y, 3);
		Assert.Equal(score, GameObject.FindGameObjectsWithTag("savedkitten").Length);
		Assert.Equal(0f, game.PlayAgainButton.transform.position.y, 3);
		Assert.Equal(-1.5f, game.MainMenuButton.transform.position.y, 3);
	}

	[Fact]
	public void PlayAgainStartsTheSameModeAndMainMenuShowsTheNewBests()
	{
		StartAfterTutorial();
		// Nothing is tapped, so this waits for the game to end by itself.
		Until(() => !game.Playing, 120);
		scene.Wait(2f);
		int best = PlayerPrefs.GetInt("highscore");
		Tap(game.PlayAgainButton);
		scene.Wait(1f);

		Assert.True(game.Playing);
		// Play again hides the upper banner shown at game over.
		Assert.Contains("ad banner hidden: UpperCenter", output.ToString());
		Assert.Equal(Game.GameMode.Original, game.Mode);
		Assert.Equal("0", game.ScoreText.text);
		Assert.Empty(GameObject.FindGameObjectsWithTag("savedkitten"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("kittensplat"));

		Until(() => !game.Playing, 120);
		scene.Wait(2f);
		Tap(game.MainMenuButton);
		scene.Wait(2f);

		Assert.False(game.Playing);
		Assert.Equal(0f, game.StartScreen.transform.position.y, 3);
		Assert.Equal(best.ToString(), game.HighScoreScoreTextOriginal.text);
		Assert.Equal(game.StartSpeed, game.GameSpeed, 3);
		Tap(menu.ButtonOriginal);
		Assert.True(game.Playing);
	}

	[Fact]
	public void SoundToggleIsStoredAndKeptAcrossRuns()
	{
		Launch();
		// The default is 1; switching sound off stores -1, not 0.
		Assert.Equal(1, PlayerPrefs.GetInt("soundenabled"));
		Tap(menu.SoundButton);
		scene.Wait(0.2f);

		Assert.Equal(-1, PlayerPrefs.GetInt("soundenabled"));
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0f, menu.SoundOnSprite.GetComponent<SpriteRenderer>().color.a, 3);

		// A second launch with the same prefs file keeps the muted state.
		Launch();
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(1f, menu.SoundOffSprite.GetComponent<SpriteRenderer>().color.a, 3);
		Tap(menu.SoundButton);

		Assert.Equal(1, PlayerPrefs.GetInt("soundenabled"));
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void LeavingAndComingBackAreTracked()
	{
		// The proxy is set up before Launch so every request goes to it; Hits waits up to five
		// seconds for three.
		using var proxy = new Proxy();
		Launch();
		scene.Run("pause");
		scene.Run("resume");

		string[] hits = proxy.Hits(3);
		Assert.Contains(hits, h => h.Contains("&cd=Send to background&t=screenview"));
		Assert.Contains(hits, h => h.Contains("&cd=Return from background&t=screenview"));
	}
}
