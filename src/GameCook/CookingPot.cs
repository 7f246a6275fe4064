using System;
using UnityEngine;

namespace GameCook
{
	/// <summary>
	/// A cooking pot's trigger: tells CraftManager (and any pot display) when the player comes near
	/// or leaves. Cooking takes the item's craft time off the pot's temperature.
	/// </summary>
	public class CookingPot : MonoBehaviour
	{
		public static event Action<CookingPot> onCookingTriggerEnter;
		public static event Action<CookingPot> onCookingTriggerExit;

		public float temperature;

		public static void OnCookingTriggerEnter(CookingPot pot)
		{
			if (onCookingTriggerEnter != null)
				onCookingTriggerEnter(pot);
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Player"))
				OnCookingTriggerEnter(this);
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.CompareTag("Player") && onCookingTriggerExit != null)
				onCookingTriggerExit(this);
		}
	}
}
