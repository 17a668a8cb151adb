/*
 * Builds a chain of shell instances in Start. The first half of totalShells comes from
 * snakeShell[0] and the rest from the last element. Each SnakeShell's parent is set to the
 * previous shell (the first shell's to this transform). All shells are parented under this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnakeControler : MonoBehaviour {
	[SerializeField]
	GameObject[] snakeShell;
	[SerializeField]
	public int totalShells;
	List<GameObject> shells = new List<GameObject> ();
	[SerializeField]
	bool Destroyable = true;
	void Start () {
		GameObject parentObj = null;
		shells.Clear ();
		int lastShellId=0;
		for (int i = 0; i < totalShells; i++) {
			// Integer halving: with totalShells 5, shells 0–1 use the first prefab and 2–4 use the
			// last.
			if (i < totalShells / 2) {
				lastShellId = 0;
			} else {
				lastShellId = snakeShell.Length-1;
			}
			GameObject _shell = Instantiate (snakeShell [lastShellId], transform.position, Quaternion.identity);
			if (i == 0) {
				_shell.GetComponent<SnakeShell> ().parent = transform;
			} else {
				_shell.GetComponent<SnakeShell> ().parent = parentObj.transform;
			}
			parentObj = _shell;
			_shell.GetComponent<SnakeShell> ()._root = transform;
			shells.Add (_shell);
			_shell.transform.SetParent (transform);
		}

	}
	public void DestroyMe(){
		if (Destroyable)
			Destroy (gameObject);
		else
			gameObject.SetActive (false);
	}
	public void SetToIgnoreLayer(){
		// Moves this object and every child transform to layer 10.
		gameObject.layer = 10;
		Transform [] allChilds = GetComponentsInChildren<Transform> ();
		foreach (Transform g in allChilds) {
			g.gameObject.layer = 10;
		}
	}
}
