using UnityEngine;
using System.Collections;

/// <summary>
/// A panel that slides between its shown place, where it stands at its first Show or Hide, and its
/// hidden place, hiddenOffset away.
/// </summary>
public class UIElement : MonoBehaviour {

	public Vector3 hiddenOffset;
	public float moveDuration = 0.3f;

	private bool placed;
	private Vector3 shownPosition;

	public void Show(bool animated) {
		MoveTo(ShownPosition(), animated);
	}

	public void Hide(bool animated) {
		MoveTo(ShownPosition() + hiddenOffset, animated);
	}

	private Vector3 ShownPosition() {
		if (!placed) {
			shownPosition = transform.localPosition;
			placed = true;
		}
		return shownPosition;
	}

	private void MoveTo(Vector3 target, bool animated) {
		if (animated) {
			StartCoroutine(Move(target));
		} else {
			transform.localPosition = target;
		}
	}

	private IEnumerator Move(Vector3 target) {
		Vector3 from = transform.localPosition;
		for (float t = 0; t < moveDuration; t += Time.deltaTime) {
			transform.localPosition = Vector3.Lerp(from, target, t / moveDuration);
			yield return null;
		}
		transform.localPosition = target;
	}
}
