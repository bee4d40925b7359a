/*
 * Info screen. Awake fills the scroll list item with the text of the readme resource, and InfoMenu
 * opens the readme view. CreditsButton toggles between readme and credits, and BackButton shows
 * garmelinSprite again after one second.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour 
{
	public PackedSprite garmelinSprite;
	public UIButton creditsButton, backButton;
	
	public UIScrollList scroller;
	public UIListItem readmeText;
	
	public GameObject credits, readme;
	
	private bool creditsUp;
	
	private TextAsset theText;
	
	void Awake()
	{
		theText = Resources.Load("readme") as TextAsset;
		readmeText.Text = theText.text;	
	}
	
	void InfoMenu()
	{
		garmelinSprite.Hide(true);
		
		creditsUp = false;
		readme.SetActiveRecursively(true);
		credits.SetActiveRecursively(false);
		backButton.Hide(false);
		
		creditsButton.Text = "Credits";
		
		scroller.ScrollListTo(0);
	}
	
	/// <summary>
	/// creditsUp records which view is up. The back button is hidden while credits show, so the
	/// credits button's Back label is the only way back to the readme.
	/// </summary>
	void CreditsButton()
	{
		if(!creditsUp)
		{
			creditsUp = true;
			backButton.Hide(true);
			creditsButton.Text = "Back";
			readme.SetActiveRecursively(false);
			credits.SetActiveRecursively(true);
		}
		else if(creditsUp)
		{
			creditsUp = false;
			backButton.Hide(false);
			creditsButton.Text = "Credits";
			readme.SetActiveRecursively(true);
			credits.SetActiveRecursively(false);
			
			scroller.ScrollListTo(0);
		}
	}
	
	void BackButton()
	{
		StartCoroutine(Back());
	}
	
	IEnumerator Back()
	{
		yield return new WaitForSeconds(1.0f);
		garmelinSprite.Hide(false);
	}
}
