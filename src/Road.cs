using UnityEngine;

/// <summary>
/// Scrolls the road's tiles left at the player's speed and moves a tile that has left the screen
/// behind the last one, so the road loops; spawn1 and spawn2 stay put.
/// </summary>
public class Road : MonoBehaviour {

	[HideInInspector] public float speed;
	public Transform[] tiles;
	public float tileWidth = 1024f;
	public float screenLeft = -512f;

	void Update () {
		// speed is in kph, and one metre is speedCoef units on screen, as Game draws the opponent.
		float step = speed / 3.6f * CommonScript.i.speedCoef * Time.deltaTime;
		Transform last = tiles[0];
		foreach (Transform tile in tiles) {
			tile.localPosition = tile.localPosition - new Vector3(step, 0, 0);
			if (tile.localPosition.x > last.localPosition.x) {
				last = tile;
			}
		}
		foreach (Transform tile in tiles) {
			if (tile.localPosition.x + tileWidth / 2 < screenLeft) {
				tile.localPosition = new Vector3(last.localPosition.x + tileWidth, tile.localPosition.y, tile.localPosition.z);
				last = tile;
			}
		}
	}
}
