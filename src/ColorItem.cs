/*
 * Drives one paint swatch in a colour picker. Awake caches its child sprites by name and starts it
 * deselected. The menu then pushes colours, the lock state and the price into it, and a click
 * forwards colorName to the menu's SetColor.
 */
using UnityEngine;

public class ColorItem : MonoBehaviour
{
	[HideInInspector] public	string		colorName = string.Empty;
	
	public	Color	diffuse;
	public	Color	gloss1;
	public	Color	gloss2;
	
	public	bool	owned;
	[HideInInspector] public	bool	selected;
	[HideInInspector] public	int		price;
	
	private	tk2dSprite	sprBGSelected;
	private	tk2dSprite	sprBGUnselected;
	private	tk2dSprite	sprDiffuse;
	private tk2dSprite	sprGloss1;
	private	tk2dSprite	sprGloss2;
	private	tk2dSprite	sprLocked;
	
	private	tk2dTextMesh	txtPrice;
	
	void Awake()
	{
		InitSprites();
		Select(false);
	}
	
	void InitSprites()
	{
		// Each lookup expects a child with exactly this name and a matching tk2d component,
		// otherwise Awake throws.
		sprBGSelected	= transform.FindChild("bg_selected").gameObject.GetComponent<tk2dSprite>();
		sprBGUnselected	= transform.FindChild("bg_unselected").gameObject.GetComponent<tk2dSprite>();
		sprDiffuse		= transform.FindChild("diffuse").gameObject.GetComponent<tk2dSprite>();
		sprGloss1		= transform.FindChild("gloss1").gameObject.GetComponent<tk2dSprite>();
		sprGloss2		= transform.FindChild("gloss2").gameObject.GetComponent<tk2dSprite>();
		sprLocked		= transform.FindChild("locked").gameObject.GetComponent<tk2dSprite>();
		txtPrice		= transform.FindChild("price").gameObject.GetComponent<tk2dTextMesh>();
	}
	
	public void UpdateColors()
	{
		sprDiffuse.color= diffuse;
		sprGloss1.color = gloss1;
		sprGloss2.color = gloss2;
	}
	
	/// <summary>
	/// Only the selected background is toggled; the unselected background stays visible underneath.
	/// </summary>
	public void Select(bool select)
	{
		sprBGSelected.gameObject.SetActive(select);
	}
	
	void Update()
	{

	}
	
	/// <summary>
	/// The lock sprite and price label show together, and owned is kept as the inverse, so
	/// Locked(true) means not owned.
	/// </summary>
	public void Locked(bool value)
	{
		sprLocked.gameObject.SetActive(value);
		txtPrice.gameObject.SetActive(value);
		owned = !value;
	}
	
	public void SetPrice(int value)
	{
		price = value;
		// Appends a dollar sign, for example 1500 becomes "1500$".
		txtPrice.text = price+"$";
	}
	
	public void ColorClicked()
	{
		CommonScript.i.menuScript.SetColor(colorName);
	}
}
