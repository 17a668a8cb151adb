using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Bike page: the bike buttons select a bike, and Go starts the run in the chosen mode.
/// </summary>
public class UpgradeHandler : MonoBehaviour
{
    public static int selectedBike;

    public void SelectBike(int index)
    {
        selectedBike = index;
    }

    /// <summary>
    /// The run opens on its HUD page; challenges go through StartChallenge, multiplayer through the
    /// matching page.
    /// </summary>
    public void PlayGame()
    {
        UIHandler.StartPageIndex = 0;
        if (GameManager._mode == GameMode.challenge)
        {
            ChallengesHandler.Instance.StartChallenge();
        }
        else if (GameManager._mode == GameMode.multiplay)
        {
            UIHandler.Instance.ShowPage(5);
            UIHandler.Instance.StartCoroutine(UIHandler.Instance.StartMultiplayer());
        }
        else
        {
            SceneManager.LoadScene("Main_Run");
        }
    }
}
