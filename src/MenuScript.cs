using UnityEngine;

public class MenuScript : MonoBehaviour {

	/// <summary>
	/// An owned paint becomes the selected car's paint and the car is saved; a locked one leaves the car
	/// as it was.
	/// </summary>
	public void SetColor(string colorName) {
		if (CommonScript.i.LoadBool(colorName)) {
			CommonScript.i.carItem[CommonScript.i.carSelected].color = colorName;
			CommonScript.i.SaveCar(CommonScript.i.carSelected);
		}
	}
}
