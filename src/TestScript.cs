using UnityEngine;
using DG.Tweening;

public class TestScript : MonoBehaviour
{
    [SerializeField]
    Transform obj1, obj2;
    
	void Start ()
    {
        // Jumps 3 units forward with height 5 and one bounce over one second, starting after a
        // two-second delay.
        obj1.DOJump (Vector3.forward * 3, 5, 1, 1).SetDelay(2).SetEase(Ease.InOutBounce);
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
