/*
 * Checks the main menu's paint swatches, career map and garage simulation on a fresh game from
 * Play.NewGame. Each test finds scene objects by name and calls their handlers by name through
 * Play.Click, as the menu's buttons do. The assertions then read back the swatch child objects,
 * the car item's fields and the saved PlayerPrefs keys.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Returns the child called part under the named swatch object, such as its price or locked
	/// marker.
	/// </summary>
	static GameObject Part(string swatch, string part)
	{
		return GameObject.Find(swatch).transform.FindChild(part).gameObject;
	}

	[Fact]
	public void ALockedSwatchShowsItsPriceUntilOwned()
	{
		Play.NewGame();
		ColorItem swatch = GameObject.Find("swatch2").GetComponent<ColorItem>();
		Assert.False(Part("swatch2", "bg_selected").activeSelf);
		// Locking shows both the padlock and the price, and SetPrice writes the amount with a
		// trailing dollar sign. Unlocking hides both and marks the swatch owned.
		swatch.Locked(true);
		swatch.SetPrice(1500);
		Assert.Equal("1500$", Part("swatch2", "price").GetComponent<tk2dTextMesh>().text);
		Assert.True(Part("swatch2", "locked").activeSelf && Part("swatch2", "price").activeSelf);
		Assert.False(swatch.owned);
		swatch.Locked(false);
		Assert.True(swatch.owned);
		Assert.False(Part("swatch2", "locked").activeSelf || Part("swatch2", "price").activeSelf);
		// UpdateColors copies the swatch's gloss2 colour onto its gloss2 sprite, so the two must
		// match afterwards.
		swatch.UpdateColors();
		Assert.Equal(swatch.gloss2, Part("swatch2", "gloss2").GetComponent<tk2dSprite>().color);
		swatch.Select(true);
		Assert.True(Part("swatch2", "bg_selected").activeSelf);
	}

	[Fact]
	public void ClickingASwatchPaintsTheCarOnlyWithAnOwnedPaint()
	{
		CommonScript common = Play.NewGame();
		// On a fresh save only paint47 is owned, so this click on swatch2 leaves car 0 on paint47.
		// After SaveBool marks paint01 owned, the same click repaints the car and stores the
		// colour under carItem[0].color.
		Play.Click("swatch2", "ColorClicked");
		Assert.Equal("paint47", common.carItem[0].color);
		common.SaveBool("paint01", true);
		Play.Click("swatch2", "ColorClicked");
		Assert.Equal("paint01", common.carItem[0].color);
		Assert.Equal("paint01", PlayerPrefs.GetString("carItem[0].color"));
	}

	[Fact]
	public void MapMarksCompletedStagesAndMovesTheSelector()
	{
		Play.NewGame();
		Transform map = GameObject.Find("map").transform;
		// Progress 2 shows marker 2 but not 3, and the selector sits on marker 3. At progress 6
		// the test expects marker 6 shown and the selector still on marker 3.
		Play.Click("map", "SetProgress", 2);
		Assert.True(map.FindChild("2").gameObject.activeSelf);
		Assert.False(map.FindChild("3").gameObject.activeSelf);
		Assert.Equal(map.FindChild("3").position, map.FindChild("selector").position);
		Play.Click("map", "SetProgress", 6);
		Assert.True(map.FindChild("6").gameObject.activeSelf);
		Assert.Equal(map.FindChild("3").position, map.FindChild("selector").position);
	}

	[Fact]
	public void SimulateTimesTheRaceLengthsInOrderWithTheFittedUpgrades()
	{
		CommonScript common = Play.NewGame();
		Engine garage = GameObject.Find("garage").GetComponent<Engine>();
		// UpdateUpgrades runs before each Simulate, so raising the equipped engine upgrade to 5
		// must show up as a shorter first-distance time than the stock run.
		Play.Click("garage", "UpdateUpgrades");
		Play.Click("garage", "Simulate");
		Assert.InRange(garage.distance1time, 8f, 20f);
		Assert.True(garage.distance1time < garage.distance2time && garage.distance2time < garage.distance3time);
		Assert.True(garage.speedLimit1 > 0 && garage.speedLimit1 < garage.speedLimit2);
		float stock = garage.distance1time;
		common.carItem[0].engineUpgradeEquipped = 5;
		Play.Click("garage", "UpdateUpgrades");
		Play.Click("garage", "Simulate");
		Assert.True(garage.distance1time < stock);
	}
}
