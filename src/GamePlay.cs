using UnityEngine;

/// <summary>
/// Sits on the "GamePlay" object, whose child is the Blocks. Holds the HP, kept between 0 and the
/// HP it starts with, and the Score.
/// </summary>
public class GamePlay : MonoBehaviour {
	public int HP = 100;
	public int Score;
	private int maxHP;

	void Awake () {
		maxHP = HP;
	}
	// Block restores 1 per frame; an attacking enemy passes Attack * -1.
	public void setHP(int amount)
	{
		HP = Mathf.Clamp(HP + amount, 0, maxHP);
	}
	public void setScore(int amount)
	{
		Score += amount;
	}
	// Enemy.Die spares enemy 689 itself.
	public void KillALLExp689()
	{
		foreach (Enemy enemy in FindObjectsOfType<Enemy>())
			enemy.Die();
	}
}
