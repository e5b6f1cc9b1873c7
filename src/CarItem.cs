/*
 * Holds one car's saved garage state: whether it is owned, purchased and equipped upgrade levels,
 * three record times and a paint name, all persisted field by field by CommonScript.
 */
using UnityEngine;

public class CarItem
{
	public	bool	owned;
	public	int		engineUpgrade;
	public	int		nitroUpgrade;
	public	int		tyresUpgrade;
	public	int		gearboxUpgrade;
	public	int		weightUpgrade;
	public	int		engineUpgradeEquipped;
	public	int		nitroUpgradeEquipped;
	public	int		tyresUpgradeEquipped;
	public	int		gearboxUpgradeEquipped;
	public	int		weightUpgradeEquipped;
	
	/// <summary>
	/// Record times start at -1, which marks a record that has not been set yet.
	/// </summary>
	public	float	record1;
	public	float	record2;
	public	float	record3;
	
	/// <summary>
	/// Stores a CarMaterial asset name, which CommonScript uses as the key for paint ownership.
	/// </summary>
	public	string	color;
	
	public CarItem()
	{
		owned		= false;
		engineUpgrade = 0;
		nitroUpgrade = 0;
		tyresUpgrade = 0;
		gearboxUpgrade = 0;
		weightUpgrade = 0;
		engineUpgradeEquipped = 0;
		nitroUpgradeEquipped = 0;
		tyresUpgradeEquipped = 0;
		gearboxUpgradeEquipped = 0;
		weightUpgradeEquipped = 0;
		record1 = -1;
		record2 = -1;
		record3 = -1;
		color = string.Empty;
	}
}
