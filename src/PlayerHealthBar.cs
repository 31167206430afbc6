/*
 * Colours and fills the player's health and armour bars through the static instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealthBar : MonoBehaviour {
	Image healthFill;
	public Image armorFill;

	static PlayerHealthBar instance;

	public Gradient LifeColor;
	public Gradient ArmorColor;



	// Use this for initialization
	void Awake () {
		instance = this;
		healthFill = GetComponent<Image> ();
	}

	/// <summary>
	/// Both values are read as 0–1 fractions, which serve as both the fill amount and the gradient
	/// position.
	/// </summary>
	public static void UpdateHealth(float health, float armor)
	{
		instance.healthFill.fillAmount = health;
		instance.healthFill.color = instance.LifeColor.Evaluate (health);


		instance.armorFill.fillAmount = armor;
		instance.armorFill.color = instance.ArmorColor.Evaluate (armor);

	}
}
