using UnityEngine;

public class BikeCharecter : MonoBehaviour
{
    [SerializeField]
    BikeControl _player;

	// Use this for initialization
	void Start ()
    {
	
	}

    /// <summary>
    /// Animation event handler passing slide end to the bike.
    /// </summary>
    public void SlideFinished()
    {
        _player.SlideFinished();
        Debug.Log("Slide Finished");
    }

    // Update is called once per frame
    void Update ()
    {
	
	}
}
