using UnityEngine;

public class update1 : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Moves 3 units right every frame, independent of frame rate.
        transform.position += Vector3.right * 3;
	}
}
