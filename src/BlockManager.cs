/*
 * Routes a block click to MainGame when one is assigned and not paused. Otherwise it sends the
 * number as a BlockResult message to this object. Either way it plays the sound clip at index
 * number minus 1.
 */
using UnityEngine;

public class BlockManager : MonoBehaviour 
{
	public AudioClip[] sounds;
	public MainGame mainGame;
	
	public	void SelectedBlock(Block theBlock)
	{
		if(mainGame != null)
		{
			if(!mainGame.GetPaused())
			{
				mainGame.BlockResult(theBlock);
				
				audio.clip = sounds[theBlock.myNumber - 1];
				audio.Play();
			}
		}
		else if(mainGame == null)
		{
			gameObject.SendMessage("BlockResult", theBlock.myNumber);	
			audio.clip = sounds[theBlock.myNumber - 1];
			audio.Play();
		}
	}
}
