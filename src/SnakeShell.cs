/*
 * Places a chain segment gap units along world forward from its assigned parent when it starts.
 */
using UnityEngine;

public class SnakeShell : MonoBehaviour {
	[SerializeField]
	public Transform parent;
	[SerializeField]
	public Transform _root;
	[SerializeField]
	float gap,smooth;
	[SerializeField]
	bool needSmooth=false;
	Vector3 direction;
	void Start () {
		transform.position = parent.position;
		transform.position = parent.position + Vector3.forward * gap;
	}
}
