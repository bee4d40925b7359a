/*
 * Runs the ten and nine number-bond rounds. LayoutBlocks places a goal block, a random current
 * block and three answer choices, one of which completes the sum. A click reaches BlockResult
 * through BlockManager, and BlockClicked moves the chosen block beside the current one.
 * PlayRewardSound or Fail follows, and gameIsPaused blocks new clicks until the next layout or the
 * failure reset. Every fifth correct answer earns a medal through DoMedals, which updates the
 * progress bars and, when authed, reports achievements through GameCenterBinding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainGame : MonoBehaviour 
{
	public PackedSprite garmelinSprite;
	public Transform medalsTransform;
	public Block block;
	
	public SpriteText numberText;
	public SpriteText gratzText;
	
	public SpriteText[] tenTexts;
	public SpriteText[] nineTexts;
	
	public PackedSprite medalSprite;
	public UIProgressBar[] medals;
	
	public Transform tenGoal, nineGoal;
	
	public Transform tenBlockPosition, nineBlockPosition;
	
	public Transform[] tenAnswerPositions, nineAnswerPositions;
	
	public AudioSource soundPlayer;
	
	public AudioClip[] instructionalSounds;
	public AudioClip[] rewardSounds;
	public AudioClip cheerSound;
	
	public UIButton tenQuitButton, nineQuitButton;
	
	private BlockManager manager;
	
	private bool tenGame;
	
	private Block currentGoalBlock, currentBlock;
	/// <summary>
	/// Slot 0 holds the goal block, slot 1 the current block and slots 2 to 4 the answer choices;
	/// Quit destroys all five.
	/// </summary>
	private Block[] theBlocks = new Block[5];
	private Block[] currentAnswerBlocks = new Block[3];
	/// <summary>
	/// Candidate decoy numbers for a round; LayoutBlocks refills it every time.
	/// </summary>
	private List<int> numberPool = new List<int>();
	
	private int theAnswer;
	
	private bool gameIsPaused;
	
	/// <summary>
	/// Correct answers since the last medal; PlayRewardSound resets it at the fifth.
	/// </summary>
	private int successCounter;
	/// <summary>
	/// medalCount counts medals earned this game; medalFrame is the medal animation frame
	/// LayoutBlocks shows once five or more are earned.
	/// </summary>
	private int medalCount, medalFrame;
	
	private bool authed;
	
	// Use this for initialization
	void Awake () 
	{
		manager = GetComponent<BlockManager>();
		tenGame = true;
		gameIsPaused = false;
		medalSprite.Hide(true);
		gratzText.Hide(true);
		
		foreach(UIProgressBar bar in medals)
		{
			bar.Hide(true);
		}
		
		// Authentication is only requested on iPhone; TenGame and NineGame later read whether it
		// succeeded into authed.
		if(Application.platform == RuntimePlatform.IPhonePlayer && GameCenterBinding.isGameCenterAvailable())
		{
			GameCenterBinding.authenticateLocalPlayer();
		}
	}
	
	void Start()
	{
		medalsTransform.position = Vector3.zero;
	}
	
	/// <summary>
	/// Resets the medal and success counters, so progress does not carry over from an earlier game.
	/// </summary>
	void TenGame()
	{
		medalCount = 0;
		medalFrame = 0;
		successCounter = 0;
		tenGame = true;
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			authed = GameCenterBinding.isPlayerAuthenticated();
		}
		else
		{
			authed = false;
		}
		
		LayoutBlocks();
	}
	
	void NineGame()
	{
		medalCount = 0;
		medalFrame = 0;
		successCounter = 0;
		tenGame = false;
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			authed = GameCenterBinding.isPlayerAuthenticated();
		}
		else
		{
			authed = false;
		}
		
		LayoutBlocks();
	}
	
	/// <summary>
	/// Destroys the five round blocks and replaces both arrays with empty ones; the number texts
	/// stay hidden until the next layout shows them again.
	/// </summary>
	void Quit()
	{
		foreach(Block b in theBlocks)
		{
			Destroy(b.gameObject);
		}
		
		if(tenGame)
		{
			foreach(SpriteText text in tenTexts)
			{
				text.Hide(true);
			}
		}
		else if(!tenGame)
		{
			foreach(SpriteText text in nineTexts)
			{
				text.Hide(true);
			}
		}
		
		currentBlock = null;
		currentGoalBlock = null;
		theBlocks = new Block[5];
		currentAnswerBlocks = new Block[3];
		
		medalSprite.Hide(true);
	}
	
	void LayoutBlocks()
	{
		// Five or more medals show the medal sprite frozen on medalFrame, which is 0 from the
		// fifth medal, 1 from the fifteenth and 2 from the thirty-fifth.
		if(medalCount > 4)
		{
			medalSprite.Hide(false);
			medalSprite.PlayAnim("Medal", medalFrame);
			medalSprite.PauseAnim();
		}
		
		if(tenGame)
		{
			foreach(SpriteText text in tenTexts)
			{
				text.Hide(false);
			}
			
			numberPool.Clear();
			for(int i = 1; i < 10; i ++)
			{
				numberPool.Add(i);
			}
			
			currentGoalBlock = Instantiate(block, tenGoal.position, tenGoal.rotation) as Block;
			currentGoalBlock.transform.parent = tenGoal;
			
			currentGoalBlock.ActivateBlock(10, manager);
			
			theBlocks[0] = currentGoalBlock;
			
			currentBlock = Instantiate(block, tenBlockPosition.position, tenBlockPosition.rotation) as Block;
			currentBlock.transform.parent = tenBlockPosition;
			
			// Random.Range with integers excludes the upper bound, so number is 1 to 8 and the
			// answer 2 to 9. Both stay inside the 1 to 9 pool.
			int number = Random.Range(1, 9);
			
			currentBlock.ActivateBlock(number, manager);
			
			theBlocks[1] = currentBlock;
			
			theAnswer = 10 - number;
			
			int valueIndex = Random.Range(0,3);
			
			// When number is 5 the answer is also 5, and the second pass removes it. Otherwise
			// both numbers are taken out, leaving seven decoys.
			if(number != 5)
			{
				for(int i = 0; i < numberPool.Count; i ++)
				{
					if(numberPool[i] == number)
					{
						numberPool.RemoveAt(i);
						break;
					}
				}
			}
			
			for(int i = 0; i < numberPool.Count; i ++)
			{
				if(numberPool[i] == theAnswer)
				{
					numberPool.RemoveAt(i);
					break;
				}
			}
			
			// valueIndex picks which of the three slots shows the answer. The other two slots draw
			// decoys that are removed as they are used, so no choice repeats another, the current
			// number or the answer.
			for(int i = 0; i < 3; i ++)
			{
				currentAnswerBlocks[i] = Instantiate(block, tenAnswerPositions[i].position, tenAnswerPositions[i].rotation) as Block;
				currentAnswerBlocks[i].transform.parent = tenAnswerPositions[i];
				
				if(i == valueIndex)
				{
					currentAnswerBlocks[i].ActivateBlock(theAnswer, manager);
				}
				else
				{
					int temp = Random.Range(0, numberPool.Count);
					currentAnswerBlocks[i].ActivateBlock(numberPool[temp], manager);
					numberPool.RemoveAt(temp);
				}
				
				theBlocks[i + 2] = currentAnswerBlocks[i];
			}
			
			// The ten game picks a random instructional clip from index 1 upward; index 0 is the
			// clip the nine game uses.
			soundPlayer.clip = instructionalSounds[Random.Range(1, instructionalSounds.Length)];
			tenQuitButton.Hide(false);
		}
		else if(!tenGame)
		{
			foreach(SpriteText text in nineTexts)
			{
				text.Hide(false);
			}
			
			numberPool.Clear();
			for(int i = 1; i < 9; i ++)
			{
				numberPool.Add(i);
			}
			
			currentGoalBlock = Instantiate(block, nineGoal.position, nineGoal.rotation) as Block;
			currentGoalBlock.transform.parent = nineGoal;
			
			currentGoalBlock.ActivateBlock(9, manager);
			
			theBlocks[0] = currentGoalBlock;
			
			currentBlock = Instantiate(block, nineBlockPosition.position, nineBlockPosition.rotation) as Block;
			currentBlock.transform.parent = nineBlockPosition;
			
			// Here number is 1 to 7 and the answer 2 to 8. Because 9 is odd the two never match,
			// so both removals take effect and six decoys remain.
			int number = Random.Range(1, 8);
			
			currentBlock.ActivateBlock(number, manager);
			
			theBlocks[1] = currentBlock;
			
			theAnswer = 9 - number;
			
			int valueIndex = Random.Range(0,3);
			
			for(int i = 0; i < numberPool.Count; i ++)
			{
				if(numberPool[i] == number)
				{
					numberPool.RemoveAt(i);
					break;
				}
			}
			
			for(int i = 0; i < numberPool.Count; i ++)
			{
				if(numberPool[i] == theAnswer)
				{
					numberPool.RemoveAt(i);
					break;
				}
			}
			
			for(int i = 0; i < 3; i ++)
			{
				currentAnswerBlocks[i] = Instantiate(block, nineAnswerPositions[i].position, nineAnswerPositions[i].rotation) as Block;
				currentAnswerBlocks[i].transform.parent = nineAnswerPositions[i];
				
				if(i == valueIndex)
				{
					currentAnswerBlocks[i].ActivateBlock(theAnswer, manager);
				}
				else
				{
					int temp = Random.Range(0, numberPool.Count);
					currentAnswerBlocks[i].ActivateBlock(numberPool[temp], manager);
					numberPool.RemoveAt(temp);
				}
				
				theBlocks[i + 2] = currentAnswerBlocks[i];
			}
			
			soundPlayer.clip = instructionalSounds[0];
			nineQuitButton.Hide(false);
		}
		
		soundPlayer.Play();
		
		// Clicks are accepted again only once a new round is laid out.
		gameIsPaused = false;
	}
	
	IEnumerator BlockClicked(Block clicked)
	{
		Transform tempTrans = null;
		Vector3 tempPos = Vector3.zero;
		
		// Clicks on the goal or current block do nothing. Only answer choices go on to the pause
		// below.
		if(clicked == theBlocks[0] || clicked == theBlocks[1])
		{
			yield break;
		}

		gameIsPaused = true;
		
		// The wait lets the number text shown by BlockResult appear before the block moves.
		yield return new WaitForSeconds(1);
		
		tempTrans = clicked.transform.parent;
		tempPos = clicked.transform.position;
		// Detaching moves the block in world space. tempTrans and tempPos let Fail put it back
		// where it was.
		clicked.transform.parent = null;
		
		if(tenGame)
		{
			clicked.transform.position = tenBlockPosition.position;
				
			// Shifts the block along its own x axis by the current block's width in 0.75 units. A
			// current 3, for example, puts the choice 2.25 to the right, just after the last unit.
			clicked.transform.Translate((currentBlock.GetNumber() * 0.75f), 0,0);
			
			tenQuitButton.Hide(true);
		}
		else if(!tenGame)
		{
			nineQuitButton.Hide(true);
			
			clicked.transform.position = nineBlockPosition.position;
				
			clicked.transform.Translate((currentBlock.GetNumber() * 0.75f), 0, 0);
		}

		
		// On success gameIsPaused stays true until LayoutBlocks clears it.
		if(clicked.GetNumber() == theAnswer)
		{
			successCounter ++;
			StartCoroutine(PlayRewardSound(clicked));
		}
		else
		{
			StartCoroutine(Fail(tempTrans, tempPos, clicked.transform));
		}
	}
	
	IEnumerator PlayRewardSound(Block clicked)
	{
		Vector3 blockPos1 = Vector3.zero, blockPos2 = Vector3.zero;
		SpriteText tempText = null;
		int total = 0;
		yield return new WaitForSeconds(1);
		
		if(tenGame)
		{
			// 6.75 is 9 units of 0.75, the start of the tenth unit; 6 is 8 units, the start
			// of the ninth unit in the nine game.
			blockPos1 = new Vector3(tenBlockPosition.position.x + 6.75f, tenBlockPosition.position.y - 1, -0.1f);
			blockPos2 = new Vector3(tenBlockPosition.position.x, tenBlockPosition.position.y - 1, -0.1f);
			total = 10;
		}
		else if(!tenGame)
		{
			blockPos1 = new Vector3(nineBlockPosition.position.x + 6, nineBlockPosition.position.y - 1, -0.1f);
			blockPos2 = new Vector3(nineBlockPosition.position.x, nineBlockPosition.position.y - 1, -0.1f);
			total = 9;
		}
		// Each text shows for one second under its block while its number clip plays. Awaiting
		// TextTimer makes the steps run in order: first the chosen number, then the current
		// number, then the total.
		tempText = Instantiate(numberText, blockPos1, transform.rotation) as SpriteText;
		tempText.Text = clicked.GetNumber().ToString();
		
		// sounds is indexed by number minus 1, so it needs a clip for each number from 1 to 10.
		manager.audio.clip = manager.sounds[clicked.GetNumber() - 1];
		manager.audio.Play();
		
		yield return StartCoroutine(TextTimer(tempText.gameObject));
		
		tempText = null;
		
		tempText = Instantiate(numberText, blockPos2, transform.rotation) as SpriteText;
		tempText.Text = currentBlock.GetNumber().ToString();
		
		manager.audio.clip = manager.sounds[currentBlock.GetNumber() - 1];
		manager.audio.Play();
		
		yield return StartCoroutine(TextTimer(tempText.gameObject));
		
		tempText = null;
		
		tempText = Instantiate(numberText, blockPos2, transform.rotation) as SpriteText;
		tempText.Text = total.ToString();
		
		manager.audio.clip = manager.sounds[total - 1];
		manager.audio.Play();
		
		yield return StartCoroutine(TextTimer(tempText.gameObject));
		
		tempText = null;
		
		soundPlayer.clip = rewardSounds[Random.Range(0, rewardSounds.Length)];
		soundPlayer.Play();
		
		yield return new WaitForSeconds(soundPlayer.clip.length);
		
		// The fifth correct answer earns a medal. The progress bars and congratulation text show
		// during the cheer and are hidden again before the next round.
		if(successCounter > 4)
		{
			soundPlayer.clip = cheerSound;
			soundPlayer.Play();
			
			successCounter = 0;
			DoMedals();
			MedalProgress(false);
			garmelinSprite.Hide(true);
			
			// Quit runs before the cheer wait, so the blocks disappear while the bars are shown.
			Quit();
			
			yield return new WaitForSeconds(soundPlayer.clip.length);
		}
		else
		{
			Quit();
		}
		
		MedalProgress(true);
		garmelinSprite.Hide(false);
		// A new round starts in the same mode, which also clears gameIsPaused.
		LayoutBlocks();
	}
	
	IEnumerator Fail(Transform tempTrans, Vector3 tempPos, Transform clicked)
	{
		// After one second the choice returns to its slot and clicks reopen. A miss does not reset
		// successCounter.
		yield return new WaitForSeconds(1);
		
		clicked.position = tempPos;
		clicked.parent = tempTrans;
		
		gameIsPaused = false;
		if(tenGame)
		{
			tenQuitButton.Hide(false);
		}
		else if(!tenGame)
		{
			nineQuitButton.Hide(false);
		}
	}
	
	public void BlockResult(Block block)
	{
		if(!gameIsPaused)
		{
			Block temp = null;
			SpriteText temp2 = null;
			
			// Finds the block among the round's five and shows its number one unit below it; a
			// block not among them gets no text.
			for(int i = 0; i < theBlocks.Length; i ++)
			{
				if(theBlocks[i] == block)
				{
					temp = theBlocks[i];
					Vector3 pos = new Vector3(theBlocks[i].transform.position.x, theBlocks[i].transform.position.y -1, -0.1f);
					temp2 = Instantiate(numberText, pos, transform.rotation) as SpriteText;
					temp2.Text = block.GetNumber().ToString();
					break;	
				}
			}
		
			StartCoroutine(BlockClicked(temp));
			
			if(temp2 != null)
			{
				StartCoroutine(TextTimer(temp2.gameObject));
			}
		}
	}
	
	IEnumerator TextTimer(GameObject obj)
	{
		yield return new WaitForSeconds(1);
		
		Destroy(obj);
	}
	
	/// <summary>
	/// Each medal fills a stage. Bronze rises in steps of 0.2 up to 5 medals, silver in steps of
	/// 0.1 up to 15 and gold in steps of 0.05 up to 35. For example, medalCount 8 sets medals[1] to
	/// 0.3 and reports Silver 30. Past 35, nothing changes.
	/// </summary>
	void DoMedals()
	{
		medalCount ++;
		
		if(medalCount > 0 && medalCount < 5)
		{
			medals[0].Value = medalCount * 0.2f;
			
			if(authed)
			{
				GameCenterBinding.reportAchievement("Bronze", (medalCount * 20));
			}
		}
		else if(medalCount == 5)
		{
			medalFrame = 0;
			medals[0].Value = 1;
			
			if(authed)
			{
				GameCenterBinding.reportAchievement("Bronze", 100);
			}
		}
		else if(medalCount > 5 && medalCount < 15)
		{
			medals[1].Value = (medalCount - 5) * 0.1f;
			
			if(authed)
			{
				GameCenterBinding.reportAchievement("Silver", 0 + ((medalCount-5) * 10));
			}
		}
		else if(medalCount == 15)
		{
			medalFrame = 1;
			medals[1].Value = 1;
			
			if(authed)
			{
				GameCenterBinding.reportAchievement("Silver", 100);
			}
		}
		else if(medalCount > 15 && medalCount < 35)
		{
			medals[2].Value = (medalCount - 15) * 0.05f;
			
			if(authed)
			{
				GameCenterBinding.reportAchievement("Gold", 0 + ((medalCount-15)*5));
			}
		}
		else if(medalCount == 35)
		{
			medalFrame = 2;
			medals[2].Value = 1;
			
			if(authed)
			{
				GameCenterBinding.reportAchievement("Gold", 100);
			}
		}
	}
	
	/// <summary>
	/// Hide takes true to hide, so hide=false makes the bars and text visible.
	/// </summary>
	void MedalProgress(bool hide)
	{
		foreach(UIProgressBar bar in medals)
		{
			bar.Hide(hide);
		}
		gratzText.Hide(hide);
	}
	
	/// <summary>
	/// BlockManager reads this to drop clicks while feedback is running.
	/// </summary>
	public bool GetPaused()
	{
		return gameIsPaused;	
	}
}
