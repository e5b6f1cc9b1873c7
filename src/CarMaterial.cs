using UnityEngine;

/// <summary>
/// One paint, kept under Resources "CarMaterials" and found by its name: the base colour, the two gloss
/// layers and their strengths.
/// </summary>
public class CarMaterial : ScriptableObject
{
	public	Color	diffuse;
	public	Color	gloss1;
	public	Color	gloss2;
	public	float	glossValue;
	public	float	mattValue;
}
