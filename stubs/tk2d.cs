// A plain stand-in for 2D Toolkit, a paid Unity add-on that no registry serves, not its code: the
// sprites and text meshes that the game's scripts colour and write to, as plain components.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}
