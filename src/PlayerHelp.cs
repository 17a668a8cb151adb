/*
 * Runs a tutorial run. While the game mode is help, each frame casts a ray 4 units forward from
 * this object. Depending on the tag of what it hits, it freezes trains and the bike, shows a
 * prompt and one help animation, and disables that collider so the prompt fires once. Swipes are
 * read here for a fixed right-then-left sequence. The public check methods resume the bike after
 * the player acts. Reaching fuel or a coin starts FinishHelp, which ends in challenge mode with a
 * PlayerPrefs flag set. State is shared through static GameManager flags and BikeControl.Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerHelp : MonoBehaviour {
	/// <summary>
	/// Set in Awake; if several instances exist, the last one to wake wins.
	/// </summary>
	public static PlayerHelp Instance;
	[SerializeField]
	Text helpText;
	[SerializeField]
	GameObject[] helpAnimations;
	/// <summary>
	/// Collider from the most recent Stopage, slide-obstacle or pickup hit. Stays null until one of
	/// those is hit.
	/// </summary>
	Collider lastHitted;
	[SerializeField]
	BikeControl _bike;
	bool _mouseDown;
	/// <summary>
	/// Swipe step counter: 0 accepts only a right swipe, 1 only a left swipe, and 2 accepts
	/// neither.
	/// </summary>
	int helpsCompleted=0;

	[SerializeField]
	GameObject helpFinishPopup;

	Vector3 slide = Vector3.zero, startSlide = Vector3.zero;


	public bool jumpSlideAllowed = true;
	void Awake()
	{
		Instance = this;
		helpText.text = string.Empty;

		foreach (GameObject g in helpAnimations) {
			g.SetActive (false);
		}
	}

	void Update()
	{
		if (GameManager._mode != GameMode.help)
			return;
			
		RaycastHit hit;
		// The ray goes along world forward, not this object's facing, and reaches at most 4 units.
		if (Physics.Raycast (transform.position, Vector3.forward,out hit,4f)) {
			Debug.Log ("hits " + hit.collider.gameObject.name);
			if (hit.collider.gameObject.CompareTag ("Danger")) {
				GameManager.trainsMovable = false;
				BikeControl.Instance._speed = 0f;
				helpText.text = "Swipe Right";
				BikeControl.Instance.turningAllowed = true;
				ShowAnimation (0);
				// A Stopage danger overrides the right-swipe setup just made: it shows the jump
				// text and animation 1, and turns turning back off.
				if (hit.collider.name.Contains ("Stopage")) {
					Debug.Log ("Jump now");
					helpText.text = ("Swipe up to jump");
					lastHitted = hit.collider;
					ShowAnimation (1);
					GameManager.HelpActive = false;
					BikeControl.Instance.turningAllowed = false;
				}
				// Disabling the collider keeps the next frame's raycast from hitting it again and
				// repeating the prompt.
				hit.collider.enabled = false;
			}else if (hit.collider.gameObject.CompareTag ("SlideObstacle")) {
				GameManager.trainsMovable = false;
				BikeControl.Instance._speed = 0f;
				lastHitted = hit.collider;
				helpText.text = ("Swipe down to slide");
				BikeControl.Instance.turningAllowed = false;
				GameManager.HelpActive = false;
				ShowAnimation (2);
				hit.collider.enabled = false;
			} else if (hit.collider.gameObject.CompareTag ("Fuel") || hit.collider.gameObject.CompareTag ("Coin")) {
				GameManager.trainsMovable = false;
				BikeControl.Instance._speed = 0f;
				helpText.text = ("Collect Cash and Enjoy");
				// The collider is disabled below, so this coroutine is started once per pickup.
				StartCoroutine( FinishHelp ());
				hit.collider.enabled = false;
				lastHitted = hit.collider;
			}
		}
		HelpInputsCheck ();
	}
	void HelpInputsCheck(){
		if (GameManager.isPause || !jumpSlideAllowed)
			return;
		#region Input Manager
		if (Input.GetMouseButtonDown (0)) {
			// Presses in the outer 5% on either side are ignored. For a 1000 px wide screen, x
			// must lie between 50 and 950.
			if (Input.mousePosition.x > Screen.width * 0.05f) {
				if (Input.mousePosition.x < Screen.width * 0.95f) {
					slide = Vector3.zero;
					startSlide = Vector3.zero;
					startSlide = Input.mousePosition;
					_mouseDown = true;
				}
			}
		}
		if (Input.GetMouseButtonUp (0) && _mouseDown==true) {
			_mouseDown = false;
			slide = (Input.mousePosition - startSlide);
			Debug.Log ("Drag " + slide);

			// Example: a press at (400,300) released at (470,350) gives slide (70,50). Since x≥50
			// and |y|<100, this is a right move if helpsCompleted is 0.
			if (slide.x >= 50 && slide.y < 100 && slide.y > -100 && helpsCompleted==0) {
				_bike.MoveRight ();
				helpsCompleted = 1;
			} else if (slide.x <= -50 && slide.y < 100 && slide.y > -100 && helpsCompleted==1) {
				_bike.MoveLeft ();
				helpsCompleted = 2;
			}
		}
		#endregion
	}
	/// <summary>
	/// The timeline runs: after 1 s, "Good luck!" shows and speed is restored; after 2 s, the hints
	/// are hidden; after 3 s, the popup shows and the bike stops.
	/// </summary>
	IEnumerator FinishHelp(){
		yield return new WaitForSeconds (1f);
		helpText.text = ("Good luck!");
		// Leaving help mode makes Update and the check methods return early from now on.
		GameManager._mode = GameMode.Loop;
		if (lastHitted)
			lastHitted.enabled = true;
		BikeControl.Instance._speed = BikeControl.Instance._orgSpeed;
		yield return new WaitForSeconds (1f);
		helpText.text = string.Empty;
		foreach (GameObject g in helpAnimations) {
			g.SetActive (false);
		}
		yield return new WaitForSeconds (1f);
		helpFinishPopup.SetActive (true);
		TrainsCreator.Instance.trainsCreationEnabled = false;
		BikeControl.Instance.StopBike ();
		RunnerControl.Instance.SetIdleAnim ();
		GameManager._mode = GameMode.challenge;
		PlayerPrefs.SetInt (GameEnums.helpShowed , 1);
	}

	public void ReloadScene(){
		GameManager.HelpActive = false;
		GameManager.trainsMovable = true;
		BikeControl.Instance.turningAllowed = true;
		SceneManager.LoadScene (SceneManager.GetActiveScene().buildIndex);
	}

	/// <summary>
	/// Hides all hint objects, then shows one. Indices 0 to 2 are used, so helpAnimations needs at
	/// least three entries.
	/// </summary>
	void ShowAnimation(int i){
		foreach (GameObject g in helpAnimations) {
			g.SetActive (false);
		}
		helpAnimations [i].SetActive (true);
	}

	public void checkPlayerTurn(){
		if(GameManager._mode != GameMode.help)
			return;
		// Once the bike passes x 3.5 after the right swipe, it continues at its original speed
		// with turning locked and hints cleared.
		if (BikeControl.Instance.transform.position.x > 3.5f) {
			GameManager.trainsMovable = false;
			BikeControl.Instance._speed = BikeControl.Instance._orgSpeed;
			BikeControl.Instance.isTurning = false;
			BikeControl.Instance.turningAllowed = false;
			helpText.text = string.Empty;
			foreach (GameObject g in helpAnimations) {
				g.SetActive (false);
			}
		}
	}
	/// <summary>
	/// Clears the jump/slide prompt, restores the bike's original speed and sets HelpActive again.
	/// Expects lastHitted to have been set by a Stopage or slide hit.
	/// </summary>
	public void checkJumpAndSlide(){
		if(GameManager._mode != GameMode.help)
			return;
		
		lastHitted.enabled = false;
		GameManager.trainsMovable = false;
		BikeControl.Instance._speed = BikeControl.Instance._orgSpeed;
		helpText.text = string.Empty;
		GameManager.HelpActive = true;

		foreach (GameObject g in helpAnimations) {
			g.SetActive (false);
		}
	}
}
