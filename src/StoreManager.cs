using UnityEngine;

/// <summary>
/// The player's saved coins.
/// </summary>
public static class StoreManager
{
    public static void AddCoins(int amount, bool isReward = false)
    {
        PlayerPrefs.SetInt(GameEnums.totalCoins, PlayerPrefs.GetInt(GameEnums.totalCoins, 0) + amount);
        Debug.Log("AddCoins " + amount + (isReward ? " reward" : string.Empty) + " total " + PlayerPrefs.GetInt(GameEnums.totalCoins));
    }
}
