/*
 * Holds a per-object colour defaulting to blue, plus a shared static colour set.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshColour : MonoBehaviour {

	public Color meshColour = Color.blue;
	public static HashSet<Color> savedColours = new HashSet<Color>();
}
