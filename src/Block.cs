/*
 * Builds a numbered block as a row of colored sprite units and reports clicks on it to its
 * manager. ActivateBlock must run first, because it sets both the manager that OnMouseDown calls
 * and the number that GetNumber returns.
 */
using UnityEngine;

public class Block : MonoBehaviour 
{
	public PackedSprite sprite;	
	public int myNumber;
	
	private BlockManager manager;
	
	public void ActivateBlock(int number, BlockManager theManager)
	{
		manager = theManager;
		myNumber = number;
		Color theColor = Color.white;
		
		// Numbers 1 to 10 each get their own color; any other number leaves the units white.
		switch(number)
		{
			case 1:
				theColor = Color.green;
				break;
			case 2:
				theColor = new Color(1.0f, 0.5f, 0.0f, 1);
				break;
			case 3:
				theColor = new Color(1.0f, 0.5f, 0.7f, 1);
				break;
			case 4:
				theColor = Color.yellow;
				break;
			case 5:
				theColor = new Color(0.0f, 0.7f, 1.0f, 1.0f);
				break;
			case 6:
				theColor = new Color(0.5f, 0.0f, 1.0f, 1.0f);
				break;
			case 7:
				theColor = new Color(1.0f, 0.78f, 0.7f, 1.0f);
				break;
			case 8:
				theColor = new Color(0.293f, 0.196f, 0.0f, 1.0f);
				break;
			case 9:
				theColor = new Color(0.6667f, 1.0f, 0.921f, 1.0f);
				break;
			case 10:
				theColor = Color.blue;
				break;

		}
		
		// Each unit sits 0.75 further right than the one before, and the collider grows with them.
		// For 4, the collider ends with size 3 and center 1.125, covering all four units.
		for(int i = 0; i < number; i ++)
		{
			PackedSprite temp = Instantiate(sprite, transform.position, transform.rotation) as PackedSprite;
				
			if(i > 0)
			{
				temp.transform.position += new Vector3(0.75f,0,0) * i;
				
				BoxCollider col = GetComponent<BoxCollider>();
				col.size = new Vector3((i + 1) * 0.75f, 0.75f, 0.1f);
				col.center = new Vector3(0.375f*i, 0, 0);
			}
				
			temp.transform.parent = this.transform;
			temp.SetColor(theColor);
		}
	}
	
	void OnMouseDown()
	{
		manager.SelectedBlock(this);
	}
	
	public int GetNumber()
	{
		return myNumber;
	}
}
