// Stand-ins for the EZ GUI controls that the scripts use: PackedSprite, SpriteText, UIButton,
// UIScrollList, UIListItem and UIProgressBar. Nothing is drawn; each control keeps its state (hidden,
// text, colour, animation and frame, value, scroll position) for the host to show.
using UnityEngine;

public class GuiControl : MonoBehaviour
{
	public bool hidden;
	
	public void Hide(bool hide)
	{
		hidden = hide;
	}
}

public class GuiText : GuiControl
{
	public string Text { get; set; } = string.Empty;
}

public class PackedSprite : GuiControl
{
	public Color color = Color.white;
	public string anim;
	public int frame;
	public bool playing;
	
	public void SetColor(Color c)
	{
		color = c;
	}
	
	public void PlayAnim(string name, int frame)
	{
		anim = name;
		this.frame = frame;
		playing = true;
	}
	
	public void PauseAnim()
	{
		playing = false;
	}
}

public class SpriteText : GuiText
{
}

public class UIButton : GuiText
{
}

public class UIListItem : GuiText
{
}

public class UIScrollList : GuiControl
{
	public float scrollPosition;
	
	public void ScrollListTo(float position)
	{
		scrollPosition = position;
	}
}

public class UIProgressBar : GuiControl
{
	public float Value;
}
