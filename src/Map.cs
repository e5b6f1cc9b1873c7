/*
 * Shows which of six career stages are completed and puts a selector marker on the next one.
 */
using UnityEngine;

public class Map : MonoBehaviour {

	private Transform[] levelsCompleted;
	private Transform selector;

	void Awake () {
		levelsCompleted = new Transform[6];
		for (int i = 0; i < levelsCompleted.Length; i++) {
			levelsCompleted[i] = transform.FindChild((i+1).ToString());
		}
		selector = transform.FindChild("selector");
	}

	void Update () {
	
	}

	/// <summary>
	/// With level 2, markers 1 and 2 are shown and the selector moves to marker 3. A level of 6 or
	/// more leaves the selector where it was.
	/// </summary>
	public void SetProgress(int level) {
		for (int i = 0; i < levelsCompleted.Length; i ++) {
			if (i < level) {
				levelsCompleted[i].gameObject.SetActive(true);
			} else {
				levelsCompleted[i].gameObject.SetActive(false);
			}

			if (i == level) {
				selector.position = levelsCompleted[i].position;
			}
		}
	}
}
