/// <summary>
/// Three race lengths with underlying values 0, 1 and 2.
/// </summary>
public enum RaceLength
{
	MILE_1_4,
	MILE_1_2,
	MILE_1,
}
