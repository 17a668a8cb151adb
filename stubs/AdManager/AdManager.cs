// Stand-in for the ads, store purchases and leaderboard service (not rebuilt here). It logs each
// call; the rewarded video reports it was watched; BuyItem answers unpaid, so nothing is bought or
// unlocked; SubmitScore only logs.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;

    public enum PageType
    {
        Menu,
        InGame,
        Upgrade,
        LvlSelection,
        LC,
        LF,
        PreLF
    }

    /// <summary>Every call the game made, in order, as logged.</summary>
    public readonly List<string> calls = new List<string>();

    void Awake()
    {
        if (instance && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Record(string call)
    {
        calls.Add(call);
        Debug.Log("AdManager: " + call);
    }

    public void RunActions(PageType page, int value, int best)
    {
        Record("RunActions " + page + " " + value + " " + best);
    }

    public void ShowLCMoreGames()
    {
        Record("ShowLCMoreGames");
    }

    public void HideLCMoreGames()
    {
        Record("HideLCMoreGames");
    }

    public void ShowRewardVideoWithCallback(Action<bool> callback)
    {
        Record("ShowRewardVideo watched");
        callback(true);
    }

    public void BuyItem(int item, bool consumable, GameObject caller)
    {
        Record("BuyItem " + item + " unpaid");
    }

    public void SubmitScore(int score)
    {
        Record("SubmitScore " + score);
    }
}
