/*
 * Builds the scene in the order the engine needs. The engine is emptied first because every new
 * GameObject joins the engine's scene list. The Unit, Block and Number objects are then taken out
 * of that list, so only copies of them are ever found or updated. Every script field is wired
 * before Engine.Load runs Awake, OnEnable and Start on the active objects. The learning object and
 * the two menu pages are switched off before loading, so they wake only when activated later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene that Unity loads from the game's scene file, built in code: the camera and touch input,
/// the prefabs, the quiz, the learning screen and the title menu, with blank art and sound. Building
/// it loads it; Press, Learn, Tap and Wait are the player's buttons, touches and time.
/// </summary>
public class GameScene
{
	/// <summary>
	/// Each simulated frame advances the engine clock by this many seconds. Wait divides by it to
	/// count frames, so 1 second is 10 frames.
	/// </summary>
	public const float FrameLength = 0.1f;
	
	public readonly MainGame mainGame;
	public readonly LearningGame learningGame;
	public readonly Menu menu;
	
	/// <summary>
	/// Maps each button's message name to the object whose components receive that message. It is
	/// filled at the end of the constructor.
	/// </summary>
	private readonly Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();
	
	public GameScene()
	{
		// Without this, objects left by an earlier GameScene would stay in the scene list, be
		// found by FindObjectsOfType and get frames too.
		Engine.Clear();
		Application.platform = RuntimePlatform.IPhonePlayer;
		// ScreenPointToRay takes the camera's z as the ray origin. Raycast therefore measures from
		// z -10 towards colliders placed at z 0.
		new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
		new GameObject("Touch").AddComponent<TouchManager>();
		
		GameObject unit = new GameObject("Unit");
		GameObject blockObject = new GameObject("Block");
		GameObject number = new GameObject("Number");
		// Prefab removes the objects from the scene list, so Load does not wake them and frames do
		// not update them until Instantiate copies them in.
		Engine.Prefab(unit);
		Engine.Prefab(blockObject);
		Engine.Prefab(number);
		// A ray hits a block only within 0.375 of its centre in x and y.
		blockObject.AddComponent<BoxCollider>().size = new Vector3(0.75f, 0.75f, 0.1f);
		Block block = blockObject.AddComponent<Block>();
		// The Block's sprite field refers to the sprite on the Unit object, not to a component of
		// the block itself.
		block.sprite = unit.AddComponent<PackedSprite>();
		
		AudioClip[] sounds = new AudioClip[10];
		for(int i = 0; i < 10; i ++)
		{
			// Index i holds the clip named for i + 1, so sounds[6] is "7". The tests read the last
			// played clip name as the spoken number.
			sounds[i] = Clip((i + 1).ToString(), 1);
		}
		// The same sprite is shared by MainGame and Menu.
		PackedSprite garmelin = Control<PackedSprite>("Garmelin", 6, 4, null);
		
		GameObject quiz = new GameObject("Quiz");
		// This source is what Component.audio returns for the quiz scripts, so number sounds land
		// here. Prompts and rewards go to the separate soundPlayer.
		quiz.AddComponent<AudioSource>();
		BlockManager manager = quiz.AddComponent<BlockManager>();
		manager.sounds = sounds;
		mainGame = quiz.AddComponent<MainGame>();
		manager.mainGame = mainGame;
		mainGame.garmelinSprite = garmelin;
		mainGame.block = block;
		mainGame.numberText = number.AddComponent<SpriteText>();
		// The gratz text and the three bars are parented here, so setting this position moves all
		// of them with it.
		mainGame.medalsTransform = Place("Medals", 20, 20);
		mainGame.gratzText = Control<SpriteText>("Well done, a new medal step!", 24, 22, mainGame.medalsTransform);
		// The order is bronze, silver, gold, so indexes 0 to 2 match the medal sprite frames that
		// the tests check.
		mainGame.medals = new UIProgressBar[] { Control<UIProgressBar>("Bronze", 24, 21, mainGame.medalsTransform), Control<UIProgressBar>("Silver", 24, 20, mainGame.medalsTransform), Control<UIProgressBar>("Gold", 24, 19, mainGame.medalsTransform) };
		mainGame.medalSprite = Control<PackedSprite>("Medal", 6, 2, null);
		mainGame.tenTexts = new SpriteText[] { Control<SpriteText>("Which block makes 10?", -8, 5.5f, null) };
		mainGame.nineTexts = new SpriteText[] { Control<SpriteText>("Which block makes 9?", -8, 5.5f, null) };
		// The ten and nine slots share the same coordinates.
		mainGame.tenGoal = Place("TenGoal", -8, 4);
		mainGame.nineGoal = Place("NineGoal", -8, 4);
		mainGame.tenBlockPosition = Place("TenBlock", -8, 2);
		mainGame.nineBlockPosition = Place("NineBlock", -8, 2);
		mainGame.tenAnswerPositions = new Transform[] { Place("TenAnswer1", -8, 0), Place("TenAnswer2", -8, -2), Place("TenAnswer3", -8, -4) };
		mainGame.nineAnswerPositions = new Transform[] { Place("NineAnswer1", -8, 0), Place("NineAnswer2", -8, -2), Place("NineAnswer3", -8, -4) };
		mainGame.soundPlayer = new GameObject("SoundPlayer").AddComponent<AudioSource>();
		// Nine comes first and ten second.
		mainGame.instructionalSounds = new AudioClip[] { Clip("Which block makes nine?", 2), Clip("Which block makes ten?", 2) };
		mainGame.rewardSounds = new AudioClip[] { Clip("Well done!", 1), Clip("Great!", 1) };
		mainGame.cheerSound = Clip("Cheer", 2);
		mainGame.tenQuitButton = Control<UIButton>("Quit", 6, -4, null);
		// These are two separate controls, and both objects are named "Quit". Press("Quit")
		// reaches the quiz object whichever one is shown.
		mainGame.nineQuitButton = Control<UIButton>("Quit", 6, -4, null);
		foreach(GuiControl c in new GuiControl[] { mainGame.tenTexts[0], mainGame.nineTexts[0], mainGame.tenQuitButton, mainGame.nineQuitButton })
		{
			// The prompts and quit buttons stay hidden until a round starts.
			c.Hide(true);
		}
		
		GameObject learning = new GameObject("Learning");
		learning.AddComponent<AudioSource>();
		// The learning BlockManager shares the sounds but gets no mainGame.
		learning.AddComponent<BlockManager>().sounds = sounds;
		learningGame = learning.AddComponent<LearningGame>();
		learningGame.block = block;
		learningGame.numberText = Control<SpriteText>(string.Empty, 30, 0, learning.transform);
		learningGame.positions = new Transform[10];
		for(int i = 0; i < 10; i ++)
		{
			// The slots lie at x 20, one unit apart, from y 4.5 (i 0) down to -4.5 (i 9).
			learningGame.positions[i] = Place("Position" + (i + 1), 20, 4.5f - i);
			learningGame.positions[i].parent = learning.transform;
		}
		// Switched off before Load, so it is first woken by Learn(true), through
		// SetActiveRecursively.
		learning.SetActiveRecursively(false);
		
		GameObject title = new GameObject("Menu");
		menu = title.AddComponent<Menu>();
		menu.garmelinSprite = garmelin;
		menu.creditsButton = Control<UIButton>("Credits", -6, -5, null);
		menu.backButton = Control<UIButton>("Back", -2, -5, null);
		menu.readme = new GameObject("Readme");
		menu.scroller = Control<UIScrollList>("Scroller", -8, 5, menu.readme.transform);
		// The readme text sits under the scroller, which sits under readme, so switching readme
		// off switches all three off.
		menu.readmeText = Control<UIListItem>(string.Empty, -8, 5, menu.scroller.transform);
		menu.credits = new GameObject("Credits");
		Control<SpriteText>("Made by the Program team: design, art, sound and code.", -8, 5, menu.credits.transform);
		menu.readme.SetActiveRecursively(false);
		menu.credits.SetActiveRecursively(false);
		
		foreach(string b in new[] { "TenGame", "NineGame", "Quit" })
		{
			// SendMessage calls the method of the button's name on every component of the object.
			buttons[b] = quiz;
		}
		foreach(string b in new[] { "InfoMenu", "CreditsButton", "BackButton" })
		{
			buttons[b] = title;
		}
		// This runs last so that Awake and Start see every field already set.
		Engine.Load();
	}
	
	/// <summary>
	/// Sends a button's message to the script's object, as the game's buttons do; false for no such button.
	/// </summary>
	public bool Press(string button)
	{
		// An unknown name returns false before any message is sent.
		GameObject target;
		if(!buttons.TryGetValue(button, out target))
		{
			return false;
		}
		target.SendMessage(button);
		return true;
	}
	
	public void Learn(bool enter)
	{
		// Leaving ends the learning object's coroutines. Entering runs OnEnable again, but Start
		// only the first time.
		learningGame.gameObject.SetActiveRecursively(enter);
	}
	
	/// <summary>
	/// One touch at that screen point for one frame.
	/// </summary>
	public void Tap(float x, float y)
	{
		// The touch is added before the frame, so Update sees it. Clearing it afterwards makes it
		// last exactly one frame, which also moves the clock 0.1 s.
		Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) });
		Engine.Frame(FrameLength);
		Input.touches.Clear();
	}
	
	public void Wait(float seconds)
	{
		// The frame count is rounded to the nearest whole number. Wait(0.9) runs 9 frames,
		// Wait(0.04) runs none, and a negative time runs none.
		for(int i = (int)Math.Round(seconds / FrameLength); i > 0; i --)
		{
			Engine.Frame(FrameLength);
		}
	}
	
	private static Transform Place(string name, float x, float y)
	{
		Transform t = new GameObject(name).transform;
		t.position = new Vector3(x, y, 0);
		return t;
	}
	
	/// <summary>
	/// A control on an object of its own, named by its text; a text control shows that text.
	/// </summary>
	private static T Control<T>(string text, float x, float y, Transform parent) where T : GuiControl, new()
	{
		// Setting the parent keeps the world position, so x and y stay world coordinates even
		// under a parent.
		Transform t = Place(text, x, y);
		t.parent = parent;
		T control = t.gameObject.AddComponent<T>();
		if(control is GuiText label)
		{
			label.Text = text;
		}
		return control;
	}
	
	private static AudioClip Clip(string name, float length)
	{
		return new AudioClip { name = name, length = length };
	}
}
