/*
 * Drives a fresh GameScene through Press, Tap and Wait, then checks the scene through
 * FindObjectsOfType and the controls' state. The learning screen, round layout, wrong and right
 * answers, medal steps, Quit and the menu pages are each checked. Timing checks count clock
 * seconds, since every Tap and Wait advances the engine by whole 0.1-second frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// xUnit creates a new instance for each test, so each test starts from a freshly cleared
	/// engine.
	/// </summary>
	private readonly GameScene scene = new GameScene();
	private MainGame Game { get { return scene.mainGame; } }
	
	private static Block[] Blocks(Transform parent)
	{
		// Finds blocks by their parent transform, and counts only blocks on active objects.
		return Object.FindObjectsOfType<Block>().Where(b => b.transform.parent == parent).ToArray();
	}
	
	private static PackedSprite[] Units(Block block)
	{
		return Object.FindObjectsOfType<PackedSprite>().Where(s => s.transform.parent == block.transform).ToArray();
	}
	
	/// <summary>
	/// The number texts on screen.
	/// </summary>
	private static string[] Numbers()
	{
		int n;
		// Only visible texts that parse as whole numbers count, so prompts such as "Which block
		// makes 10?" are left out.
		return Object.FindObjectsOfType<SpriteText>().Where(t => !t.hidden && int.TryParse(t.Text, out n)).Select(t => t.Text).ToArray();
	}
	
	private void Tap(Block block)
	{
		scene.Tap(block.transform.position.x, block.transform.position.y);
	}
	
	/// <summary>
	/// The round on screen: goal, start and the three answers in their slots.
	/// </summary>
	private Block[] Round(bool ten)
	{
		Transform[] slots = new[] { ten ? Game.tenGoal : Game.nineGoal, ten ? Game.tenBlockPosition : Game.nineBlockPosition }
			.Concat(ten ? Game.tenAnswerPositions : Game.nineAnswerPositions).ToArray();
		// The order is goal, start, then the three answers. Single also fails the test when a slot
		// holds no block, or more than one.
		return slots.Select(s => Blocks(s).Single()).ToArray();
	}
	
	private Block RightAnswer()
	{
		Block[] round = Round(true);
		// With a start of 3, this is the answer block numbered 7.
		return round.Skip(2).Single(b => b.myNumber == 10 - round[1].myNumber);
	}
	
	/// <summary>
	/// Taps the right answer and waits until the next round is laid out, or the cheer plays.
	/// </summary>
	private void AnswerRight()
	{
		Tap(RightAnswer());
		// Six seconds covers the timeline that the right-answer test checks: the new round is laid
		// out about 6.1 s after the tap began.
		scene.Wait(6);
	}
	
	[Fact]
	public void LearningScreenShowsTenBlocksAndNamesTheTappedOne()
	{
		scene.Learn(true);
		scene.Wait(0.1f);
		Block[] blocks = Blocks(scene.learningGame.transform).OrderBy(b => b.myNumber).ToArray();
		Assert.Equal(Enumerable.Range(1, 10), blocks.Select(b => b.myNumber));
		foreach(Block b in blocks)
		{
			Assert.Equal(b.myNumber, Units(b).Length);
			Assert.Single(Units(b).Select(u => u.color).Distinct());
		}
		// Each of the ten blocks has its own colour.
		Assert.Equal(10, blocks.Select(b => Units(b)[0].color).Distinct().Count());
		Assert.Equal(Color.green, Units(blocks[0])[0].color);
		Assert.Equal(Color.blue, Units(blocks[9])[0].color);
		
		// On the seventh unit of block 7, which only the stretched collider covers.
		scene.Tap(blocks[6].transform.position.x + 4.5f, blocks[6].transform.position.y);
		Assert.Equal("7", scene.learningGame.numberText.Text);
		Assert.Equal("7", scene.learningGame.audio.played.Last().name);
		
		scene.Learn(false);
		scene.Learn(true);
		scene.Wait(0.1f);
		// Leaving and entering again still shows ten blocks, not twenty, and the name text starts
		// empty.
		Assert.Equal(10, Object.FindObjectsOfType<Block>().Length);
		Assert.Equal(string.Empty, scene.learningGame.numberText.Text);
	}
	
	[Theory]
	[InlineData("TenGame", 10, 8, "Which block makes ten?")]
	[InlineData("NineGame", 9, 7, "Which block makes nine?")]
	public void RoundAsksForTheBlockThatMakesTheGoal(string button, int goal, int largestStart, string prompt)
	{
		// Fifty rounds cover many random starts.
		for(int i = 0; i < 50; i ++)
		{
			scene.Press(button);
			Block[] round = Round(goal == 10);
			int start = round[1].myNumber;
			int[] answers = round.Skip(2).Select(b => b.myNumber).ToArray();
			Assert.Equal(goal, round[0].myNumber);
			Assert.InRange(start, 1, largestStart);
			Assert.Equal(3, answers.Distinct().Count());
			Assert.Single(answers, goal - start);
			// Besides the right block, the answers never repeat the start number.
			Assert.DoesNotContain(start, answers.Where(a => a != goal - start));
			Assert.Equal(prompt, Game.soundPlayer.played.Last().name);
			Assert.False((goal == 10 ? Game.tenQuitButton : Game.nineQuitButton).hidden);
			// Quit clears the round before the next Press.
			scene.Press("Quit");
		}
	}
	
	[Fact]
	public void WrongAnswerLiesBesideTheRowThenGoesBack()
	{
		scene.Press("TenGame");
		Block[] round = Round(true);
		Block[] wrong = round.Skip(2).Where(b => b.myNumber != 10 - round[1].myNumber).ToArray();
		Vector3 slot = wrong[0].transform.position;
		Tap(wrong[0]);
		scene.Wait(1);
		// With a start of 4, the wrong block lies 3.0 to the right of the start slot. The check
		// allows 3 decimal places.
		Assert.Equal(Game.tenBlockPosition.position.x + round[1].myNumber * 0.75f, wrong[0].transform.position.x, 3);
		Assert.Equal(Game.tenBlockPosition.position.y, wrong[0].transform.position.y);
		Assert.True(Game.tenQuitButton.hidden);
		
		// While a wrong block is out, other taps show no number and play no sound.
		int sounds = Game.audio.played.Count;
		Tap(wrong[1]);
		Assert.Empty(Numbers());
		Assert.Equal(sounds, Game.audio.played.Count);
		
		scene.Wait(1);
		Assert.Equal(slot, wrong[0].transform.position);
		Assert.False(Game.tenQuitButton.hidden);
		
		// The goal and the start block only show their numbers.
		for(int i = 0; i < 2; i ++)
		{
			Vector3 at = round[i].transform.position;
			Tap(round[i]);
			Assert.Equal(new[] { round[i].myNumber.ToString() }, Numbers());
			scene.Wait(1);
			Assert.Equal(at, round[i].transform.position);
			Assert.False(Game.tenQuitButton.hidden);
		}
	}
	
	[Fact]
	public void RightAnswerIsShownAndSpokenThenANewRoundFollows()
	{
		scene.Press("TenGame");
		Block right = RightAnswer();
		string start = Round(true)[1].myNumber.ToString();
		Tap(right);
		// A second tap within the second is ignored.
		Tap(right);
		// The two tap frames add 1.1 s of clock. The checks then fall 2.1, 3.1 and 4.1 s in, the
		// reward at 5.1 and the new round at 6.1.
		scene.Wait(0.9f);
		foreach(string shown in new[] { right.myNumber.ToString(), start, "10" })
		{
			scene.Wait(1);
			Assert.Equal(new[] { shown }, Numbers());
			Assert.Equal(shown, Game.audio.played.Last().name);
		}
		scene.Wait(1);
		Assert.Contains(Game.soundPlayer.played.Last(), Game.rewardSounds);
		scene.Wait(1);
		Assert.DoesNotContain(right, Object.FindObjectsOfType<Block>());
		Assert.Equal(5, Round(true).Length);
		// Five blocks in all means the old round is gone.
		Assert.Equal(5, Object.FindObjectsOfType<Block>().Length);
	}
	
	[Theory]
	[InlineData(RuntimePlatform.IPhonePlayer)]
	[InlineData(RuntimePlatform.LinuxPlayer)]
	public void FifthRightAnswerEarnsAMedalStep(RuntimePlatform platform)
	{
		// This overrides the IPhonePlayer value that GameScene set.
		Application.platform = platform;
		// The report list is static and outlives earlier scenes.
		GameCenterBinding.reports.Clear();
		scene.Press("TenGame");
		for(int i = 0; i < 5; i ++)
		{
			AnswerRight();
		}
		Assert.Equal(Game.cheerSound, Game.soundPlayer.played.Last());
		// Five answers fill one fifth of bronze. Reported as a percent, that is 20.
		Assert.Equal(0.2f, Game.medals[0].Value, 3);
		Assert.All(Game.medals, bar => Assert.False(bar.hidden));
		Assert.False(Game.gratzText.hidden);
		if(platform == RuntimePlatform.IPhonePlayer)
		{
			Assert.Equal(new[] { new KeyValuePair<string, float>("Bronze", 20) }, GameCenterBinding.reports);
		}
		else
		{
			Assert.Empty(GameCenterBinding.reports);
		}
		
		// Two seconds later the medal display is hidden and play goes on.
		scene.Wait(2);
		Assert.All(Game.medals, bar => Assert.True(bar.hidden));
		Assert.True(Game.gratzText.hidden);
		Assert.Equal(5, Round(true).Length);
	}
	
	[Fact]
	public void MedalsFillBronzeThenSilverThenGold()
	{
		scene.Press("TenGame");
		int answered = 0;
		// Bronze is full after 25 answers, silver after 50 more (75), gold after 100 more (175).
		foreach(int step in new[] { 25, 75, 175 })
		{
			for(; answered < step; answered ++)
			{
				AnswerRight();
				// After every fifth answer (answered 4, 9, and so on), an extra 2 s lets the medal
				// display pass.
				if(answered % 5 == 4)
				{
					scene.Wait(2);
				}
			}
			int medal = step == 25 ? 0 : step == 75 ? 1 : 2;
			Assert.Equal(1, Game.medals[medal].Value, 3);
			Assert.False(Game.medalSprite.hidden);
			Assert.Equal(medal, Game.medalSprite.frame);
		}
	}
	
	[Fact]
	public void QuitTakesTheRoundAway()
	{
		scene.Press("NineGame");
		scene.Press("Quit");
		Assert.Empty(Object.FindObjectsOfType<Block>());
		Assert.All(Game.nineTexts, text => Assert.True(text.hidden));
	}
	
	[Fact]
	public void MenuShowsTheReadmeAndTheCredits()
	{
		Menu menu = scene.menu;
		scene.Press("InfoMenu");
		Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "readme.txt")), menu.readmeText.Text);
		Assert.True(menu.readme.active);
		Assert.True(menu.garmelinSprite.hidden);
		// Set to 0.5 so that the return from the credits can be seen to reset it to 0.
		menu.scroller.scrollPosition = 0.5f;
		
		scene.Press("CreditsButton");
		Assert.True(menu.credits.active);
		Assert.False(menu.readme.active);
		Assert.Equal("Back", menu.creditsButton.Text);
		Assert.True(menu.backButton.hidden);
		
		scene.Press("CreditsButton");
		Assert.True(menu.readme.active);
		Assert.False(menu.credits.active);
		Assert.Equal("Credits", menu.creditsButton.Text);
		Assert.False(menu.backButton.hidden);
		Assert.Equal(0, menu.scroller.scrollPosition);
		
		scene.Press("BackButton");
		// The sprite reappears between 0.9 and 1.0 s after Back.
		scene.Wait(0.9f);
		Assert.True(menu.garmelinSprite.hidden);
		scene.Wait(0.1f);
		Assert.False(menu.garmelinSprite.hidden);
	}
}
