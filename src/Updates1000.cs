/*
 * Creates 1000 empty GameObjects at start, and every frame moves each one two units along world x
 * from this one script.
 */
using UnityEngine;
using System.Collections.Generic;

public class Updates1000 : MonoBehaviour
{
    List<GameObject> gos = new List<GameObject>();


	void Start ()
    {
	    for(int i=0;i<1000;i++)
        {
            GameObject go = new GameObject();
            gos.Add(go);
        }
	}
	
	// Update is called once per frame
	void Update () {
	    for(int i=0;i<gos.Count;i++)
        {
            gos[i].transform.position += Vector3.right * 2;
        }
	}
}
