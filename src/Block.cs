using UnityEngine;

public class Block : MonoBehaviour {
	
	private bool holding;
	// Update is called once per frame
	void Update () {	
		// Restores 1 HP per frame while pressed, but not while paused at timeScale 0.
		if(holding && Time.timeScale > 0)
		{
			transform.parent.GetComponent<GamePlay>().setHP(1);
		}
	}
	void OnMouseDown()
	{
		holding = true;
	}
	void OnMouseUp()
	{
		holding = false;
	}
}
