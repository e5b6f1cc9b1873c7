/// <summary>
/// The kind of car upgrade, matching Engine's five upgrade lists.
/// </summary>
public enum UpgradeType
{
	ENGINE,
	NITRO,
	GEARBOX,
	TYRES,
	WEIGHT,
}
