using UnityEngine;

/// <summary>
/// Shows the shift windows on the rev dial: turned as the needle would be at perfectShift, with its
/// children perfect, good and bad as wide as their windows.
/// </summary>
public class ShiftIndicator : MonoBehaviour {

	[HideInInspector] public float perfectShift;
	[HideInInspector] public float perfectRange;
	[HideInInspector] public float goodRange;
	[HideInInspector] public float badRange;

	private Transform perfect;
	private Transform good;
	private Transform bad;

	void Awake () {
		perfect = transform.FindChild("perfect");
		good = transform.FindChild("good");
		bad = transform.FindChild("bad");
	}

	void Update () {
		transform.rotation = Quaternion.Euler(0, 0, -180 * perfectShift);
		perfect.localScale = new Vector3(perfectRange, 1, 1);
		good.localScale = new Vector3(perfectRange + goodRange, 1, 1);
		bad.localScale = new Vector3(perfectRange + goodRange + badRange, 1, 1);
	}
}
