/*
 * Passes HideTextAnim calls straight through to GameManager.Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialTextIngame : MonoBehaviour {
	void Start () {
		
	}
	void Update () {
		
	}

	public void HideTextAnim(){
		GameManager.Instance.HideTextAnim ();
	}
}
