// The host's part, which Unity plays on the device: loads the scene, turns each line of standard input
// into the player's button presses, touches and waits, and prints what the player would see and hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public static void Main()
	{
		GameScene scene = new GameScene();
		Show(scene);
		string line;
		while((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try
			{
				// RemoveEmptyEntries lets repeated spaces pass. An empty line gives no words, so
				// Run returns false and the line counts as unknown.
				if(!Run(scene, line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
				{
					Console.WriteLine("Unknown command. Try TenGame, NineGame, Quit, InfoMenu, CreditsButton, BackButton, learn, leave, tap X Y or wait S.");
					// Skipping Show leaves recorded sounds and reports to be printed by the next
					// accepted command.
					continue;
				}
			}
			catch(Exception e)
			{
				// Component.Call goes through MethodInfo.Invoke, which wraps a script's exception
				// in another exception. The inner message is the script's own.
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			Show(scene);
		}
	}
	
	private static bool Run(GameScene scene, string[] words)
	{
		float x, y;
		// The forms are checked in turn: learn or leave, then "tap X Y", then "wait S", and
		// finally one word sent as a button. "tap 1" has two words, so it fails every form and
		// returns false.
		if(words.Length == 1 && (words[0] == "learn" || words[0] == "leave"))
		{
			scene.Learn(words[0] == "learn");
		}
		else if(words.Length == 3 && words[0] == "tap" && Number(words[1], out x) && Number(words[2], out y))
		{
			scene.Tap(x, y);
		}
		else if(words.Length == 2 && words[0] == "wait" && Number(words[1], out x))
		{
			scene.Wait(x);
		}
		else
		{
			return words.Length == 1 && scene.Press(words[0]);
		}
		return true;
	}
	
	private static void Show(GameScene scene)
	{
		// Buttons are listed on their own further down. Hidden texts and empty texts are left out.
		foreach(GuiText text in Object.FindObjectsOfType<GuiText>().Where(t => !(t is UIButton) && !t.hidden && t.Text != string.Empty))
		{
			Console.WriteLine("  text \"" + text.Text.Trim() + "\" at " + At(text.transform.position));
		}
		foreach(Block block in Object.FindObjectsOfType<Block>())
		{
			Console.WriteLine("  block " + block.myNumber + " at " + At(block.transform.position));
		}
		foreach(UIButton button in Object.FindObjectsOfType<UIButton>().Where(b => !b.hidden))
		{
			Console.WriteLine("  button " + button.Text);
		}
		foreach(UIProgressBar bar in Object.FindObjectsOfType<UIProgressBar>().Where(b => !b.hidden))
		{
			Console.WriteLine("  medal bar " + bar.gameObject.name + " " + Text(bar.Value));
		}
		foreach(PackedSprite sprite in new[] { scene.mainGame.garmelinSprite, scene.mainGame.medalSprite }.Where(s => !s.hidden))
		{
			// The frame is shown only once PlayAnim has set an animation.
			Console.WriteLine("  sprite " + sprite.gameObject.name + (sprite.anim == null ? string.Empty : " frame " + sprite.frame));
		}
		foreach(GameObject page in new[] { scene.menu.readme, scene.menu.credits }.Where(p => p.active))
		{
			Console.WriteLine("  menu page " + page.name);
		}
		foreach(AudioSource source in Object.FindObjectsOfType<AudioSource>())
		{
			foreach(AudioClip clip in source.played)
			{
				Console.WriteLine("  sound " + clip.name);
			}
			// Each clip is printed once and then cleared, so every Show lists only the sounds
			// since the previous one.
			source.played.Clear();
		}
		foreach(KeyValuePair<string, float> report in GameCenterBinding.reports)
		{
			Console.WriteLine("  achievement " + report.Key + " " + Text(report.Value) + "%");
		}
		GameCenterBinding.reports.Clear();
	}
	
	private static bool Number(string word, out float value)
	{
		// The invariant culture makes "1.5" parse the same under any locale.
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}
	
	private static string Text(float value)
	{
		// At most two decimals with no trailing zeros, so 0.2f prints "0.2" and 20 prints "20".
		return value.ToString("0.##", CultureInfo.InvariantCulture);
	}
	
	private static string At(Vector3 p)
	{
		return "(" + Text(p.x) + ", " + Text(p.y) + ")";
	}
}
