using UnityEngine;

/// <summary>
/// An object tagged "item" that an enemy uses when its Front comes near. A used-up item leaves the
/// scene.
/// </summary>
public class Item : MonoBehaviour {
	public int itemId;
	public int uses = 1;

	// Takes one use; false when none is left.
	public bool UseItem()
	{
		if (uses <= 0)
			return false;
		uses--;
		if (uses == 0)
			Destroy(gameObject);
		return true;
	}
}
