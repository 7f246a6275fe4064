/*
 * Checks that Wallet keeps gold in PlayerPrefs under "GLD", raises OnGoldChanged once per AddGold,
 * and clamps at zero.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The engine's PlayerPrefs folder is shared by the scene tests.
[Collection("Engine")]
public class WalletTests
{
	[Fact]
	public void GoldIsKeptInPrefsAndNeverNegative()
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		int changes = 0;
		Wallet.OnGoldChanged += () => changes++;
		Wallet.AddGold(50);
		Assert.True(Wallet.CanBuy(50));
		Assert.False(Wallet.CanBuy(51));
		// Starting from 50, taking 80 leaves 0, not -30.
		Wallet.AddGold(-80);
		Assert.Equal(0, Wallet.Gold);
		Assert.Equal(0, PlayerPrefs.GetInt("GLD"));
		Assert.Equal(2, changes);
	}
}
