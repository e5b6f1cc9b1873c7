/// <summary>
/// Three drive layouts, valued 0 to 2; Scene's cars use RWD.
/// </summary>
public enum Drive
{
	FWD,
	RWD,
	AWD,
}
