/*
 * Marks a scene object with a public index, _myIndex; its Start is empty.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public int _myIndex;

	void Start () {
		
	}
}
