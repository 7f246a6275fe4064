using System;
using System.Collections;
using UnityEngine;

namespace GameEvents
{
	/// <summary>
	/// The game's event hub: raisers pass game events on to their subscribers, and the interface
	/// updates go to the InterfaceController's bars and texts.
	/// </summary>
	public class EventManager : MonoBehaviour
	{
		public static EventManager Instance { get; private set; }

		public event Action dryLense;
		public event Action onActiveTab;
		public event Action<int> onCookButton;
		public event Action<int> onEat;
		public event Action<int> addGold;
		public event MaterialHandler setWaterMaterial;
		public event Action<bool> setWaterReflection;
		public event Action<bool> onFinishFishing;
		public event Action<bool> setTipBlock;
		public event Action<string> setTip;
		public event Action<string> setStaticTip;

		[SerializeField]
		private float fishingTime = 5f;

		void Awake()
		{
			Instance = this;
		}

		public void AddGold(int value)
		{
			if (addGold != null) addGold(value);
		}

		public void OnFinishAddingGold(int gold)
		{
			InterfaceController.Instance.goldText.text = gold.ToString();
		}

		public void SetWaterMaterial(Material material)
		{
			if (setWaterMaterial != null) setWaterMaterial(material);
		}

		public void SetWaterReflection(bool state)
		{
			if (setWaterReflection != null) setWaterReflection(state);
		}

		public void DryLense()
		{
			if (dryLense != null) dryLense();
		}

		public void SetTip(string msg)
		{
			if (setTip != null) setTip(msg);
		}

		// Raised by the inventory's eat button with the item id.
		public void OnEat(int id)
		{
			if (onEat != null) onEat(id);
		}

		// Raised by the cooking panel's buttons with the id of the dish.
		public void OnCookButton(int id)
		{
			if (onCookButton != null) onCookButton(id);
		}

		public void OnActiveTab()
		{
			if (onActiveTab != null) onActiveTab();
		}

		public void OnStartFishing()
		{
			StartCoroutine(Fishing());
		}

		/// <summary>
		/// The line is out for fishingTime; the catch succeeds with the player's fishing skill
		/// (PlayerStats.fishEdu) as its chance, so a skill of 1 always catches.
		/// </summary>
		IEnumerator Fishing()
		{
			yield return new WaitForSeconds(fishingTime);
			if (onFinishFishing != null) onFinishFishing(UnityEngine.Random.value <= PlayerStats.instance.fishEdu);
		}

		public void OnAttackComplete(float durability)
		{
			InterfaceController.Instance.durabilityBar.fillAmount = durability;
		}

		public void SetSoundEnabled(bool state)
		{
			MySingleton.Instance.masterVolume = state ? 1f : 0f;
		}

		public void UpdateInterfaceHealth(float value)
		{
			InterfaceController.Instance.healthBar.fillAmount = value;
		}

		public void UpdateInterfaceEat(float value)
		{
			InterfaceController.Instance.eatBar.fillAmount = value;
		}

		public void UpdateInterfaceTemperature(float value)
		{
			InterfaceController.Instance.temperatureBar.fillAmount = value;
		}

		public void UpdateInterfaceWater(float value)
		{
			InterfaceController.Instance.waterBar.fillAmount = value;
		}
	}
}
