/*
 * Moves this camera-like object toward the target plus the offset in damp on each fixed step, and
 * eases its rotation toward targetAngles. The view methods retune damp, angles and speeds. The
 * slide view lowers the height and reverts after 1 s. The follow rate scales with the bike's speed
 * in normal play but uses _followSpeed in help mode.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{

	private const float SMOOTH_TIME = 0.01f;
	public bool LockX, LockY, LockZ;
	public bool useSmoothing;
	public Transform target;

	private Transform thisTransform;
	private Vector3 velocity;

	public static SmoothFollow Instance;
	Vector3 targetAngles = Vector3.zero;
	Vector3 originalAngles = new Vector3 (20f, 0f, 0f);
	BikeControl _playerControl;

	[SerializeField]
	public Vector3 damp;
	float _followSpeed = 20f, _rotationSpeed = 5f;
	void Awake ()
	{
		thisTransform = transform;
		velocity = new Vector3 (0.5f, 0.5f, 0.5f);
		Instance = this;
		targetAngles = originalAngles;
		// target must be assigned and carry a BikeControl before Awake runs.
		_playerControl = target.GetComponent<BikeControl> ();
		EnableOriginalView ();
	}

	void FixedUpdate ()
	{
		Vector3 newPos = Vector3.zero;

		// After the level finishes, damp.x grows by 0.01 per fixed step, so the view drifts
		// sideways while looking at the target. The regular follow below still runs afterwards
		// unless paused.
		if (GameManager.Instance.LevelFinished) {
			newPos.x = target.position.x + damp.x;
			damp.x += SMOOTH_TIME;
			newPos.y = Mathf.SmoothDamp (thisTransform.position.y, target.position.y + damp.y, ref velocity.y, Time.deltaTime * SMOOTH_TIME);
			newPos.z = target.position.z + damp.z;
			transform.position = Vector3.Lerp (transform.position, newPos, Time.deltaTime * _followSpeed);	
			transform.LookAt (target);
		}
		if (!target || GameManager.isPause)
			return;

		if (useSmoothing) {
			newPos.x = Mathf.SmoothDamp (thisTransform.position.x, target.position.x, ref velocity.x, SMOOTH_TIME);
			newPos.y = Mathf.SmoothDamp (thisTransform.position.y, target.position.y + 5f, ref velocity.y, SMOOTH_TIME);
			newPos.z = Mathf.SmoothDamp (thisTransform.position.z, target.position.z, ref velocity.z, SMOOTH_TIME);
		} else {
			newPos.x = target.position.x + damp.x;
			// The smoothing time is deltaTime*0.01; with a 0.02 s step that is 0.0002 s, so height
			// follows almost instantly.
			newPos.y = Mathf.SmoothDamp (thisTransform.position.y, target.position.y + damp.y, ref velocity.y, Time.deltaTime * SMOOTH_TIME);
			newPos.z = target.position.z + damp.z;
		}

		if (LockX) {
			newPos.x = thisTransform.position.x;
		}

		if (LockY) {
			newPos.y = thisTransform.position.y;
		}

		if (LockZ) {
			newPos.z = thisTransform.position.z;
		}
		if (GameManager._mode != GameMode.help) {
			// Example: bike speed 20 and deltaTime 0.02 give a lerp factor of 0.2 per step.
			transform.position = Vector3.Lerp (transform.position, newPos, Time.deltaTime * _playerControl._speed * 0.5f);
		} else {
			transform.position = Vector3.Lerp (transform.position, newPos, Time.deltaTime * _followSpeed);
		}
		transform.rotation = Quaternion.Lerp (transform.rotation,Quaternion.Euler (targetAngles),Time.deltaTime * _rotationSpeed);
	}

	public void EnableStationView(){
		// This writes to the static Instance, not necessarily this component.
		Instance.damp.y = 2.7f;
		Instance.damp.z = -3.5f;
	}
	public void EnableFlyingView(){
		damp.y = 30f;
		damp.z = -2.5f;
		targetAngles = new Vector3 (45f, 0f, 0f);
		_followSpeed = 5f;
		_rotationSpeed = 2.5f;
	}
	public void EnableOriginalView(){
		damp.y = 3f;
		damp.z = -1.75f;
		targetAngles = originalAngles;
		_followSpeed = 10f;
		_rotationSpeed = 5f;

	}
	public void EnableSlideView(){
		damp.y = 1.5f;
		// The lowered height lasts 1 s before the original view's offsets, angles and speeds
		// return.
		Invoke ("EnableOriginalView", 1f);
	}
}
