/*
 * Drives a looping track in the menu. Start gathers every material under allSets and sets its
 * _QOffset vector to (0,6,0,0). It then takes the first two entries of alltracks as the moving
 * pair and places the second 336 units behind. Update moves both pieces forward by speed each
 * frame and recycles whichever passes z 150 as a different random piece.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuRunning : MonoBehaviour
{
    List<Material> allMaterials;

    MeshRenderer[] allRenderers;

    [SerializeField]
    GameObject allSets;

    public Transform[] alltracks;

    public Transform trackMoving1,trackMoving2;
    [SerializeField]
    float speed = 0.1f;

    public Vector4 targetVector = new Vector4(0,0,0,0);
    // Use this for initialization
    void Start ()
    {
        allRenderers = allSets.GetComponentsInChildren<MeshRenderer>();
        allMaterials = new List<Material>();

        for (int i = 0; i < allRenderers.Length; i++)
        {
            // Renderer.materials returns per-renderer material instances, so the _QOffset set
            // below changes only these renderers' copies.
            for (int j = 0; j < allRenderers[i].materials.Length; j++)
            {
                allMaterials.Add(allRenderers[i].materials[j]);
            }
        }

        targetVector = new Vector4(0,6,0,0);

        foreach (Material mat in allMaterials)
        {
            mat.SetVector("_QOffset", targetVector);
        }

         // alltracks needs at least two entries; with fewer, the reroll loops in Update could
         // never find a different piece.
         trackMoving1 = alltracks[0];
        trackMoving2 = alltracks[1];

        trackMoving2.gameObject.SetActive(true);
        trackMoving2.position = Vector3.forward * -336;


    }
	
	// Update is called once per frame
	void Update ()
    {

        trackMoving1.position += Vector3.forward * speed;
        trackMoving2.position += Vector3.forward * speed;

        // Once a piece passes z 150 it is hidden and recycled as a random different piece, shown
        // and placed 336 units behind the other moving piece.
        if (trackMoving1.position.z > 150)
        {
            trackMoving1.gameObject.SetActive(false);
            trackMoving1 = alltracks[Random.Range(0, alltracks.Length)];
            // Rerolls until the pick differs from the other moving piece; for example, with 3
            // tracks each roll has a one-in-three chance of repeating.
            while (trackMoving1 == trackMoving2)
            {
                trackMoving1 = alltracks[Random.Range(0, alltracks.Length)];
            }
            trackMoving1.gameObject.SetActive(true);
            trackMoving1.position = trackMoving2.position + Vector3.forward * -336;
        }

        if (trackMoving2.position.z > 150)
        {
            trackMoving2.gameObject.SetActive(false);
            trackMoving2 = alltracks[Random.Range(0, alltracks.Length)];
            while (trackMoving2==trackMoving1)
            {
                trackMoving2 = alltracks[Random.Range(0, alltracks.Length)];
            }
            trackMoving2.gameObject.SetActive(true);
            trackMoving2.position = trackMoving1.position + Vector3.forward * -336;
        }

    }
}
