/*
 * Keeps the player's gold in PlayerPrefs under one key and notifies listeners when it changes.
 * Every read goes to PlayerPrefs. Every write clamps at zero, stores the value and raises
 * OnGoldChanged.
 */
using UnityEngine;
using System;

public static class Wallet {
  private const string PREFS_NAME = "GLD";

  public static int Gold { 
    get { 
      return PlayerPrefs.GetInt(PREFS_NAME, 0);
    } 
    private set {
      PlayerPrefs.SetInt(PREFS_NAME, Mathf.Clamp(value, 0, int.MaxValue));
      RaiseOnGoldChanged();         
    }
  }

  public static bool CanBuy(int cost) {
    return Gold >= cost;
  }

  public static void AddGold(int count) {   
    // A negative count subtracts, and a result below zero is stored as zero; for example, 30 plus
    // -50 stores 0.
    Gold += count;   
  }
    
  static void Save() { 
    
  }

  static Action goldChanged;

  public static event Action OnGoldChanged {
    add {
      goldChanged += value;
    }

    remove {
      goldChanged -= value;
    }
  }

  static void RaiseOnGoldChanged() {
    if(goldChanged != null)
      goldChanged();
  }
}
