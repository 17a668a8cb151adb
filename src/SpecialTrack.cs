/*
 * CreateCoins lays three rows of 8 coins from startPoint at height 1.5, spaced 6 units apart. The
 * rows sit in the centre, 4 units left and 4 units right, each starting further ahead.
 */
using UnityEngine;

public class SpecialTrack : MonoBehaviour {
	Transform _player;
	[SerializeField]
	GameObject _coin, _fuel;
	[SerializeField]
	Transform startPoint;
	void Start () {
		_player = BikeControl.Instance.transform;
	}
	public void CreateCoins(){
		Debug.Log ("create Subway coins");
		// The centre row sits 0 to 42 units ahead.
		for (int i = 0; i < 8; i++) {
			GameObject g = Instantiate (_coin, startPoint.position, Quaternion.identity);
			g.transform.position += Vector3.up * 1.5f;
			g.transform.position += Vector3.forward * (i * 6f);
			g.transform.position += Vector3.right * 0;
		}
		// With i from 12 to 19 and +5, the left row spans (17*6)=102 to (24*6)=144 units ahead.
		for (int i = 12; i < 20; i++) {
			GameObject g = Instantiate (_coin, startPoint.position, Quaternion.identity);
			g.transform.position += Vector3.up * 1.5f;
			g.transform.position += Vector3.forward * ((i+5) * 6f);
			g.transform.position += Vector3.right * -4;
		}
		// The right row spans (29*6)=174 to (36*6)=216 units ahead.
		for (int i = 24; i < 32; i++) {
			GameObject g = Instantiate (_coin, startPoint.position, Quaternion.identity);
			g.transform.position += Vector3.up * 1.5f;
			g.transform.position += Vector3.forward * ((i+5) * 6f);
			g.transform.position += Vector3.right * 4;
		}
	}
}
