/*
 * Free-play screen. On enable it lays out blocks 1 to 10 and shows the number of whichever block
 * is clicked; on disable it destroys them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LearningGame : MonoBehaviour 
{
	public Block block;
	
	public SpriteText numberText;
	
	public Transform[] positions;
	
	private BlockManager manager;
	private List<Block> theBlocks = new List<Block>();
	
	// Use this for initialization
	void Awake () 
	{
		manager = GetComponent<BlockManager>();
	}

	void OnEnable()
	{
		numberText.Text = string.Empty;
		StartCoroutine(Timer());
	}
	
	void OnDisable()
	{
		foreach(Block b in theBlocks)
		{
			Destroy(b.gameObject);
		}
		
		theBlocks.Clear();
	}
	
	IEnumerator Timer()
	{
		yield return new WaitForSeconds(0.1f);
		
		// Block i goes to positions[i - 1], so positions needs ten entries.
		for(int i = 1; i < 11; i ++)
		{
			Block temp = Instantiate(block, positions[i - 1].position, transform.rotation) as Block;
			temp.transform.parent = transform;
			
			temp.ActivateBlock(i, manager);
			
			theBlocks.Add(temp);
		}
	}
	
	/// <summary>
	/// Reached by the BlockResult message that BlockManager sends when no MainGame is assigned.
	/// </summary>
	void BlockResult(int num)
	{
		numberText.Text = num.ToString();
	}
}
