/*
 * Keeps six object pools, one per prefab in poolObjects slots 0–5. Each pool is a list of inactive
 * instances parented under an empty holder object created in Start, and Start pre-creates
 * totalNeed copies per prefab. Spawn takes a 1-based poolId and hands out the first free instance,
 * creating a new one when the list is empty. It positions, rotates and activates that instance and
 * removes it from the free list. Despawn deactivates an object, appends it to the list its id
 * names and reparents it under that pool's holder.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolsHandler : MonoBehaviour {
	public GameObject[] poolObjects;
	/// <summary>
	/// Empty holder objects, one per pool. Each stays null when its prefab slot is empty.
	/// </summary>
	GameObject pool1, pool2, pool3, pool4, pool5, pool6;
	public static PoolsHandler Instance;
	/// <summary>
	/// Copies created per pool at start; 50 means 300 instances across the six pools.
	/// </summary>
	public int totalNeed = 50;
	[SerializeField]
	List<GameObject> poolList1 = new List<GameObject> ();
	[SerializeField]
	List<GameObject> poolList2 = new List<GameObject> ();
	[SerializeField]
	List<GameObject> poolList3 = new List<GameObject> ();
	[SerializeField]
	List<GameObject> poolList4 = new List<GameObject> ();
	[SerializeField]
	List<GameObject> poolList5 = new List<GameObject> ();
	[SerializeField]
	List<GameObject> poolList6 = new List<GameObject> ();

	void Awake () {
		Instance = this;
	}
	void Start () {
		// poolObjects needs at least six entries, since slots 0–5 are indexed directly.
		if (poolObjects [0]) {
			pool1 = new GameObject ();
		}
		if (poolObjects [1]) {
			pool2 = new GameObject ();
		}
		if (poolObjects [2]) {
			pool3 = new GameObject ();
		}
		if (poolObjects [3]) {
			pool4 = new GameObject ();
		}
		if (poolObjects [4]) {
			pool5 = new GameObject ();
		}
		if (poolObjects [5]) {
			pool6 = new GameObject ();
		}

		// Each loop fills one pool with totalNeed deactivated copies placed under that pool's
		// holder.
		for (int i = 0; i < totalNeed; i++) {
			GameObject g = Instantiate (poolObjects [0], pool1.transform);
			poolList1.Add (g);
			g.SetActive (false);
		}

		for (int i = 0; i < totalNeed; i++) {
			GameObject g = Instantiate (poolObjects [1], pool2.transform);
			poolList2.Add (g);
			g.SetActive (false);
		}

		for (int i = 0; i < totalNeed; i++) {
			GameObject g = Instantiate (poolObjects [2], pool3.transform);
			poolList3.Add (g);
			g.SetActive (false);
		}

		for (int i = 0; i < totalNeed; i++) {
			GameObject g = Instantiate (poolObjects [3], pool4.transform);
			poolList4.Add (g);
			g.SetActive (false);
		}

		for (int i = 0; i < totalNeed; i++) {
			GameObject g = Instantiate (poolObjects [4], pool5.transform);
			poolList5.Add (g);
			g.SetActive (false);
		}
		for (int i = 0; i < totalNeed; i++) {
			GameObject g = Instantiate (poolObjects [5], pool6.transform);
			poolList6.Add (g);
			g.SetActive (false);
		}

	}

	public GameObject Spawn(Vector3 pos ,Quaternion _rotation , int poolId){
		GameObject tempGob;
		switch (poolId) {
		case 1:
			// When the list is empty, the new instance is added only so the Remove below takes it
			// out again. The list ends empty either way, and the caller gets an active object.
			if (poolList1.Count > 0) {
				tempGob = poolList1 [0];
			} else {
				tempGob = Instantiate (poolObjects [0],pool1.transform);
				poolList1.Add (tempGob);
			}

			tempGob.transform.position = pos;
			tempGob.transform.rotation = _rotation;
			tempGob.SetActive (true);
			// Removal happens after activation and takes out the first occurrence of this
			// instance.
			poolList1.Remove (tempGob);
			return tempGob;

		case 2:
			if (poolList2.Count > 0) {
				tempGob = poolList2 [0];
			} else {
				tempGob = Instantiate (poolObjects [1] , pool2.transform);
				poolList2.Add (tempGob);
			}

			tempGob.transform.position = pos;
			tempGob.transform.rotation = _rotation;
			tempGob.SetActive (true);
			poolList2.Remove (tempGob);
			return tempGob;

		case 3:
			if (poolList3.Count > 0) {
				tempGob = poolList3 [0];
			} else {
				tempGob = Instantiate (poolObjects [2],pool3.transform);
				poolList3.Add (tempGob);
			}
			tempGob.transform.position = pos;
			tempGob.transform.rotation = _rotation;
			tempGob.SetActive (true);
			poolList3.Remove (tempGob);
			return tempGob;

		case 4:
			if (poolList4.Count > 0) {
				tempGob = poolList4 [0];
			} else {
				tempGob = Instantiate (poolObjects [3],pool4.transform);
				poolList4.Add (tempGob);
			}
			tempGob.transform.position = pos;
			tempGob.transform.rotation = _rotation;
			tempGob.SetActive (true);
			poolList4.Remove (tempGob);
			return tempGob;
		case 5:
			if (poolList5.Count > 0) {
				tempGob = poolList5 [0];
			} else {
				tempGob = Instantiate (poolObjects [4], pool5.transform);
				poolList5.Add (tempGob);
			}
			tempGob.transform.position = pos;
			tempGob.transform.rotation = _rotation;
			tempGob.SetActive (true);
			poolList5.Remove (tempGob);
			return tempGob;
			
		case 6:
			if (poolList6.Count > 0) {
				tempGob = poolList6 [0];
			} else {
				tempGob = Instantiate (poolObjects [5], pool6.transform);
				poolList6.Add (tempGob);
			}
			tempGob.transform.position = pos;
			tempGob.transform.rotation = _rotation;
			tempGob.SetActive (true);
			poolList6.Remove (tempGob);
			return tempGob;

		// Any other id is logged and served from pool 1's first free object.
		default:
			Debug.Log ("pool ID?? "+ poolId);
			tempGob = poolList1 [0];
			tempGob.transform.position = pos;
			tempGob.transform.rotation = _rotation;
			tempGob.SetActive (true);
			poolList1.Remove (tempGob);
			return tempGob;
		}
	}

	/// <summary>
	/// Ids outside 1–6 match no case, so the object stays active and untracked.
	/// </summary>
	public void Despawn(GameObject gob , int poolId){
		switch (poolId) {
		case 1:
			poolList1.Add (gob);
			gob.SetActive (false);
			gob.transform.SetParent (pool1.transform);
			break;
		case 2:
			poolList2.Add (gob);
			gob.SetActive (false);
			gob.transform.SetParent (pool2.transform);
			break;
		case 3:
			poolList3.Add (gob);
			gob.SetActive (false);
			gob.transform.SetParent (pool3.transform);
			break;
		case 4:
			poolList4.Add (gob);
			gob.SetActive (false);
			gob.transform.SetParent (pool4.transform);
			break;
		case 5:
			poolList5.Add (gob);
			gob.SetActive (false);
			gob.transform.SetParent (pool5.transform);
			break;
		case 6:
			poolList6.Add (gob);
			gob.SetActive (false);
			gob.transform.SetParent (pool6.transform);
			break;
		}
	}
	void Update () {
		
	}
}
