/*
 * Turns each new touch into a click: a ray from the main camera that hits a collider sends
 * OnMouseDown to its object, so blocks react to touch as they do to the mouse.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour 
{
	// Update is called once per frame
	void Update () 
	{
 		if(Input.touchCount > 0)
		{
			for(int i = 0; i < Input.touchCount; i++)
			{
				if(Input.GetTouch(i).phase == TouchPhase.Began)
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
					RaycastHit hit;
					if(Physics.Raycast(ray, out hit))
					{
						hit.collider.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
					}	
				}
			}
		}
	}
}
