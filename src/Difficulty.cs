/// <summary>
/// Three levels whose underlying values run 0 to 2 in declared order.
/// </summary>
public enum Difficulty
{
	EASY,
	MEDIUM,
	HARD,
}
