/*
 * Runs crafting and cooking. Picking an item shows its recipe scaled by the multiplier. Crafting
 * removes the ingredients and starts a coroutine that fills a progress bar over craftTime ×
 * multiplier seconds, then adds the product. In multiplayer, craft, cancel and skip go to
 * NetworkController, which calls back into FinishCraftFromServer, CancelCraft, SkipCraft and
 * ContinueCraft. The fields crafting, craftingID, multiplier and _savedData are shared by these
 * paths and by the save and load handlers, which store progress as a fraction in XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Patterns;
using SQLite4Unity3d;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.Scripts.Constants;
using Assets.Scripts.Earn;
using Assets.Scripts.Items;
using Assets.Scripts.Misc;
using Assets.Scripts.Networking;
using Assets.Scripts.Player;
using Assets.Scripts.Shared;
using GameCook;

namespace GameItems
{
	[ExecuteInEditMode]
	public partial class CraftManager : MonoBehaviour
	{
		/// <summary>
		/// Bitmask of unlocked workbenches, where bit n is set for Workbench value n; it reaches
		/// slot creation as a BitArray.
		/// </summary>
		public int enabledWorkbenches = 1;
		
		public const string workbanckKey = "WORKBENCH";
		private const string SAVE_DATA_KEY = "CACHED_CRAFT_DATA";
      
		/// <summary>
		/// Raised with the item id on every SetInfo call, even while a craft is running.
		/// </summary>
		public static event Action<int> setInfo;
		/// <summary>
		/// Raised with the recipe depth from GetRecepieDeep when a local craft completes.
		/// </summary>
		public static event Action<int> itemCrafted;

		private static CraftManager _instance;

		public static CraftManager instance
		{
			// Awake assigns the field as well, so the lookup only runs if instance is read before
			// Awake.
			get { return _instance ?? (_instance = FindObjectOfType<CraftManager>()); }
		}

		[SerializeField]
		[Header("Item Info")]
		private Text nameRes;
		[SerializeField]
		private Image icon;
		[SerializeField]
		private int lastSlotID;
		[SerializeField]
		private Transform craftRoot;
		[SerializeField]
		private Transform recepieRoot;

		[Header("Craft Indicators")]
		[SerializeField]
		private Image craftIndicator;
		[SerializeField]
		private Image craftFill;
		[SerializeField]
		private Text craftTextTime;
		[SerializeField]
		private GameObject craftButton;
		
		[Header("Craft Multiplier")]
		[SerializeField]
		private int multiplier;
		[SerializeField]
		private Text multiplierText;
		[SerializeField]
		private Text craftTimeText;
		private float craftTime;
		
		/// <summary>
		/// Fraction from 0 to 1 of the running craft; it is saved as the resume point.
		/// </summary>
		public float CraftProgress { get; private set; }
		private int filter;
		private int craftingID;
		/// <summary>
		/// Non-null only between the start and the finish of a craft, which is how OnSaveHandler
		/// tells whether there is progress to save.
		/// </summary>
		private CraftSaveData _savedData;
		/// <summary>
		/// The running craft coroutine; while it is set, SetInfo will not replace the panel.
		/// </summary>
		private IEnumerator crafting;
      
		public void SetInfoEvent(int item)
		{
			if (setInfo != null)
				setInfo(item);
		}

		public TableQuery<CraftRecord> craftTable
		{
			get
			{
				// Re-fetches when the query is null or yields no rows, so an empty table is
				// queried again on every access.
				if (_craftTable == null || !_craftTable.Any())
				{
					Debug.Log("Getting craft table");
					_craftTable = InventoryDB.new_craftDB._connection.Table<CraftRecord>();
				}
				return _craftTable;
			}
		}
		private TableQuery<CraftRecord> _craftTable;

		private void Awake()
		{
			_instance = this;
			SetActive(false);
		}

		private void OnEnable()
		{
			CookingPot.onCookingTriggerEnter += SetCookingPotTriggerEnter;
			CookingPot.onCookingTriggerExit += SetCookingPotTriggerExit;
			PlayerStats.onPlayerLevelUp += CreatSlots;
			GameEvents.EventManager.Instance.onCookButton += CookButton;
			GameEvents.EventManager.Instance.onActiveTab += ContinueCraft;
			SaveController.onLoad += OnLoadHandler;
			SaveController.onSaveID += OnSaveHandler;
		}

		private void OnDisable()
		{
			CookingPot.onCookingTriggerEnter -= SetCookingPotTriggerEnter;
			CookingPot.onCookingTriggerExit -= SetCookingPotTriggerExit;
			PlayerStats.onPlayerLevelUp -= CreatSlots;
			GameEvents.EventManager.Instance.onCookButton -= CookButton;
			GameEvents.EventManager.Instance.onActiveTab -= ContinueCraft;
			SaveController.onLoad -= OnLoadHandler;
			SaveController.onSaveID -= OnSaveHandler;
		}

		public void AddWorkBench(Workbench wb, byte level)
		{
			// Zero or the default mask (None only) is read as not loaded yet, so the saved mask is ORed
			// in before the new bit is added. Without this, the new bit would overwrite the saved benches.
			if (enabledWorkbenches <= 1)	
			{
				enabledWorkbenches |= SaveController.GetKey<int>(workbanckKey, MySingleton.saveID);
				Debug.Log(string.Format("Got Workbanches " + enabledWorkbenches));
			}
			// Turns the enum value into its bit, e.g. wb = 3 gives 8, which is ORed in and saved.
			int v = (int)Mathf.Pow(2, (int)wb);
			enabledWorkbenches = enabledWorkbenches | v;
			SaveController.instance.WriteKey(workbanckKey, enabledWorkbenches, MySingleton.saveID);
		}

		public void AddMultiplier(int value)
		{	
			multiplier += value;
			// Keeps the multiplier at least 1, so AddMultiplier(-multiplier) resets it: 4 + (-4) =
			// 0, which is clamped to 1.
			if(multiplier < 1)
				multiplier = 1;
			multiplierText.text = multiplier.ToString();
			craftTimeText.text = "Time: " + (craftTime * multiplier).ToString();
			RecepieSlots(lastSlotID);
		}

		public static BitArray ToBitArray(int value)
		{
			// BitConverter gives the int's bytes and BitArray indexes bit 0 of byte 0 first, so
			// index n matches bit n of the mask on little-endian platforms.
			return new BitArray(BitConverter.GetBytes(value));
		}

		public void CreatSlots()
		{
			// Parameterless form for the level-up event, using filter 0.
			CreatSlots(0);
		}

		public void CreatSlots(int slotFilter)
		{
			Debug.Log("Creat Craft Slots");
			filter = slotFilter;
			Singleton<InventoryDB>.Instance.CreatingCraftSlots<CraftSlot>(craftRoot, InventoryDB.new_craftDB, Singleton<InventoryDB>.Instance.prefabSlotCraft, (ItemTypes)slotFilter, GameItems.CraftManager.ToBitArray(enabledWorkbenches),PlayerStats.GetCurrentLevel());
		}

		public void SetInfo(int itemID)
		{		
			SetInfoEvent(itemID);
			// While a craft runs, only the event above fires; the panel keeps the item being
			// crafted.
			if (crafting != null)
			{
				return;
			}
			
			string itemName = DB_Core.IdToName(itemID);
			SetActive(false);
			lastSlotID = itemID;
			// Id 0 keeps the previous craftTime.
			if(lastSlotID != 0)
				craftTime = DataService.GetItemData(lastSlotID).craftTime;
			craftTimeText.text = "Time: " + craftTime.ToString();
			// Resets the multiplier to 1, which also refreshes the time text and the recipe slots.
			AddMultiplier(-multiplier);
			nameRes.text = Localization.GetItemName(itemName);
			icon.sprite = DB_Core.GetItemSprite(lastSlotID);
			icon.color = Color.white;
			RecepieSlots(itemID);
			SetCraft(true);
		}

		private void RecepieSlots(int itemID)
		{
			// Clears the previous recipe slots so they don't pile up under recepieRoot.
			Singleton<InventoryDB>.Instance.RemovingSlots(recepieRoot, true);
			
			foreach (var craftRecord in craftTable.Where(x => x.item_id == itemID))
			{
				GameObject res = SmartPool.Instance.Spawn(Singleton<InventoryDB>.Instance.prefabSlotCraft);
				res.transform.SetParent(recepieRoot);
				res.transform.localScale = Vector3.one;
				CraftSlot slot = res.GetComponent<CraftSlot>();
				// Shows the count needed for the whole batch, not for one item.
				slot.InitializeSlot(craftRecord.res_id, craftRecord.res_count * multiplier);
				slot.SetActiveCountText(true);
			}
		}

		public void CraftItem()
		{
			if (MySingleton.isMultiplayer)
				SingletonMonoBehaviour<NetworkController>.Instance.DoCraft(lastSlotID, multiplier);
			else
			{
				CraftItem(lastSlotID, multiplier);
				MySingleton.Instance.googleAnalytics.SendEvent("Default Category", "craft " + DB_Core.IdToName(lastSlotID), "Crafting", 1);
			}
		}

		public void ContinueCraft(int id, int count, int endCraftTime, float currentCraftTime)
		{
			// Total duration is endCraftTime × count, and the bar resumes at currentCraftTime
			// seconds.
			crafting = Craft(id, endCraftTime * count, currentCraftTime);
			StartCoroutine(crafting);
		}
		
		public void CraftItem(int id, int multiplier)
		{
			if (id <= 0 || id >= 125)
			{
				Debug.LogError("TryCraft() id <= 0");
			}
			
			// All ingredients for the full batch are checked before any is removed, so a failed
			// check removes nothing.
			if (ChechCraftIngridients(id, craftTable, multiplier))
			{
				foreach (var craftRecord in craftTable.Where(x => x.item_id == id))
				{
					int r = craftRecord.res_count * multiplier;
					InventoryDB.inventoryDB.RemoveItem(craftRecord.res_id, r);
				}
				
				// Uses craftTime from the last SetInfo, so the duration follows the selected item.
				crafting = Craft(id, craftTime * multiplier, 0f);
				StartCoroutine(crafting);
			}
			else
				CraftFail();
		}

		public void CraftFail()
		{
			ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CraftFail, () =>
			{
				AdvertiseService.Instance.ShowRewardedVideo(4);
				ErrorDialog.Instance.SetActive(false);
			});
		}

		public IEnumerator Craft(int id, float craftTime, float currentTime = 0f)
		{
			_savedData = new CraftSaveData();
			SetCraft(false);
			this.craftingID = id;

			// Converts elapsed seconds into a starting fraction, e.g. 12 of 30 seconds gives 0.4.
			float start = currentTime / craftTime;
			// Each frame adds deltaTime / craftTime, so reaching 1 takes the remaining craftTime
			// seconds of real time.
			for (float i = start; i < 1f; i += Time.deltaTime / craftTime)
			{
				CraftProgress = i;
				craftFill.fillAmount = i;
				// Remaining whole seconds, e.g. 30 × (1 − 0.4) = 18.
				craftTextTime.text = ((int)(craftTime * (1 - i))).ToString();
				yield return null;
			}
			
			SetCraft(true);

			// In multiplayer the product comes from FinishCraftFromServer instead. Makeshift
			// wooden arrows give 10 per unit and other items give 1.
			if (!MySingleton.isMultiplayer)
				InventoryDB.inventoryDB.AddItem(id, (id != (int)AllItems.MakeshiftWoodenArrows ? 1 : 10) * multiplier, true);

			if(itemCrafted != null)
                itemCrafted(GetRecepieDeep(id));
			// Crafting is still set here, so this call only raises setInfo; the call after
			// FinishCraft, with crafting cleared, rebuilds the panel.
			SetInfo(id);
			yield return null;
			FinishCraft(id);
			SetInfo(id);
		}
		
		public void FinishCraftFromServer(ItemDataInfo craftInfo)
		{
			InventoryDB.inventoryDB.AddItem(craftInfo.itemId, (craftInfo.itemId != (int)AllItems.MakeshiftWoodenArrows ? 1 : 10) * SingletonMonoBehaviour<NetworkController>.Instance.CraftMultipier, true);
		}

		/// <summary>
		/// Depth of the recipe tree: an item with a recipe counts one level plus its deepest
		/// ingredient. Example: A from B, and B from raw C, gives C → 2, B → 2, A → 2; a raw item
		/// alone gives 0.
		/// </summary>
		public int GetRecepieDeep(int id, int count = 0)
		{
			var recepie = craftTable.Where(x => x.item_id == id).ToArray();
			if (recepie.Length > 0) count++;
			int local = 0, temp;
			foreach (var obj in recepie)
			{
				temp = GetRecepieDeep(obj.res_id, count);
				local = temp > local ? temp : local;
			}
			count = local > count ? local : count;
			return count;
		}
		
		public void Cancel()
		{
			if(MySingleton.isMultiplayer)
				SingletonMonoBehaviour<NetworkController>.Instance.BreakCraft();
			else
			{
				// Single-player cancel returns the ingredients scaled by the current multiplier.
				FinishCraft(craftingID);
				foreach (var craftRecord in craftTable.Where(x => x.item_id == craftingID))
				{
					InventoryDB.inventoryDB.AddItem(craftRecord.res_id, craftRecord.res_count * multiplier, true);
				}
			}
		}
		
		public void CancelCraft(List<ItemDataInfo> breakItems)
		{
			// The refund uses the recipe count times the network multiplier; First throws if an
			// item has no matching recipe row.
			FinishCraft(SingletonMonoBehaviour<NetworkController>.Instance.CraftItemId);
			foreach (var item in breakItems)
			{
				// Each returned item is matched to its row in the recipe being crafted.
				var craftRecord = craftTable.First(rec => rec.item_id == SingletonMonoBehaviour<NetworkController>.Instance.CraftItemId && rec.res_id == item.itemId);
				
				InventoryDB.inventoryDB.AddItem(craftRecord.res_id, craftRecord.res_count * SingletonMonoBehaviour<NetworkController>.Instance.CraftMultipier, true);
			}
		}

		/// <summary>
		/// Removes every ingredient of the recipe, scaled by multiply.
		/// </summary>
		private void RemoveItems(int id, int multiply)
		{
			foreach (var craftRecord in craftTable.Where(x => x.item_id == id))
			{
				int r = craftRecord.res_count * multiply;
				InventoryDB.inventoryDB.RemoveItem(craftRecord.res_id, r);
			}
		}
		
		public void AddNessesaryItems()
		{
			foreach (var craftRecord in craftTable.Where(x => x.item_id == lastSlotID))
			{
				// Tops each ingredient up to the count one craft needs; a larger stock is kept.
				if (craftRecord.res_count > InventoryDB.inventoryDB.GetRecord(craftRecord.res_id).count)
				InventoryDB.inventoryDB.AddItem(craftRecord.res_id, craftRecord.res_count - InventoryDB.inventoryDB.GetRecord(craftRecord.res_id).count, true);
			}
			SetInfo(lastSlotID);
		}

		private void FinishCraft(int id)
		{
			// Stops the coroutine and clears the save data, so the next save writes an empty
			// entry.
			StopCoroutine(crafting);
			crafting = null;
			_savedData = null;
			SetCraft(true);

			// In multiplayer, asks the server for the item data after the craft ends.
			if (MySingleton.isMultiplayer)
				SingletonMonoBehaviour<NetworkController>.Instance.GetItemData(id);
		}

		public void Skip()
		{
			if (MySingleton.isMultiplayer)
				SingletonMonoBehaviour<NetworkController>.Instance.FinishCraft();
			else
			{
				// Ends the craft at once and grants the full batch without waiting.
				FinishCraft(craftingID);
				InventoryDB.inventoryDB.AddItem(craftingID, (craftingID != (int)AllItems.MakeshiftWoodenArrows ? 1 : 10) * multiplier, true);
				SetInfo(lastSlotID);
			}
		}
		
		public void SkipForGold()
		{
			ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CraftSkip,
				() =>
				{
					// Skipping costs 5 gold; with less gold the dialog switches to a
					// not-enough-money message.
					if (PlayerStats.instance.goldValue >= 5)
					{
						GameEvents.EventManager.Instance.AddGold(-5);
						Skip();
						ErrorDialog.Instance.SetActive(false);
					}
					else
					{
						ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney, ErrorDialog.ActionType.onlyCansel);
					}
				});
		}
		
		public void SkipCraft(int craftId)
		{
			// Server-driven stop; no product is added here.
			FinishCraft(craftId);
		}
		
		
      
		public void SetActive(bool state)
		{	
			// Shows or hides the indicator, recipe and button together.
			craftIndicator.gameObject.SetActive(state);
			recepieRoot.gameObject.SetActive(state);
			craftButton.SetActive(state);
		}

		public void SetCraft(bool state)
		{
			// The indicator shows only while crafting (state false), when the recipe and button
			// are hidden.
			craftIndicator.gameObject.SetActive(!state);
			recepieRoot.gameObject.SetActive(state);
			craftButton.SetActive(state);
		}

		void ContinueCraft()
		{
			var networkController = SingletonMonoBehaviour<NetworkController>.Instance;
			// The flag is cleared before starting, so a craft kept by the server resumes only
			// once.
			if (networkController.ReadyToContinueLastCraft)
			{
				networkController.ReadyToContinueLastCraft = false;
				crafting = Craft(networkController.CraftItemId, networkController.CraftTime, networkController.CurrentCraftTime);
				StartCoroutine(crafting);
			}
		}

		/// <summary>
		/// Set on pot trigger entry and cleared on exit only if it is the same pot.
		/// </summary>
		public static CookingPot nearestPot;
		private void CookButton(int value)
		{
			int id = value;
			var itemData = DataService.GetItemData(id);
			if(ChechCraftIngridients(id, craftTable, 1))
			{
				// Cooking one unit lowers the pot's temperature by the item's craftTime.
				nearestPot.temperature -= itemData.craftTime;
				foreach (var craftRecord in craftTable.Where(x => x.item_id == id))
				{
					InventoryDB.inventoryDB.RemoveItem(craftRecord.res_id, craftRecord.res_count);
				}
				InventoryDB.inventoryDB.AddItem(id,id != (int)AllItems.MakeshiftWoodenArrows ? 1 : 10, true);
			}
			else
			{
				ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CraftFail, () =>
				{
					// On failure, the dialog's action opens the player tab at index 3.
					InterfaceController.Instance.SetActiveTab(InterfaceController.Instance.PlayerTabs[3]);
					ErrorDialog.Instance.SetActive(false);
				});
			}
			// Raises the pot's enter event again after each cook attempt.
			CookingPot.OnCookingTriggerEnter(nearestPot);
		}

		private IEnumerator _updateCooking;
		private IEnumerator UpdateCooking()
		{
			// Raises the enter event for the current pot once per second while a pot is set.
			while (true)
			{
				if(nearestPot != null)
					CookingPot.OnCookingTriggerEnter(nearestPot);
				yield return new WaitForSeconds(1);
			}
		}

		private void SetCookingPotTriggerEnter(CookingPot pot)
		{	
			nearestPot = pot;
		  // _updateCooking stays set, so the loop starts at most once.
		  if(_updateCooking == null)
		  {
			  _updateCooking = UpdateCooking();
			  StartCoroutine(_updateCooking);
		  }
		}
		
		private void SetCookingPotTriggerExit(CookingPot pot)
		{	
			if(nearestPot == pot)
				nearestPot = null;
			return;
		}

		private void OnSaveHandler(int saveID)
		{
			if (_savedData == null)
			{	
				// An empty string tells OnLoadHandler there is no craft to resume.
				SaveController.instance.WriteKey(SAVE_DATA_KEY, string.Empty, saveID);
			}
			else
			{
				_savedData.ID = craftingID;
				// Progress is stored as a fraction, so the resume point scales with the time of
				// the reloaded item.
				_savedData.snapshotCraftTime = CraftProgress;
				_savedData.Count = multiplier;
				string saveNode = GALMEZA.Patterns.Base.XmlSerial.GetXML(_savedData);
				SaveController.instance.WriteKey(SAVE_DATA_KEY, saveNode, saveID);
			}
		}

		private void OnLoadHandler()
		{
			if (MySingleton.isMultiplayer)
				return;

			string cachedData = SaveController.GetKey<string>(SAVE_DATA_KEY, MySingleton.saveID);
			if (string.IsNullOrEmpty(cachedData))
			{
				Debug.Log("empty str");
				return;
			}
			_savedData = GALMEZA.Patterns.Base.XmlSerial.GetObjectFromXML<CraftSaveData>(cachedData);
			// SetInfo sets craftTime for the saved item and resets the multiplier, which the next
			// line then overwrites with the saved count.
			SetInfo(_savedData.ID);
			multiplier = _savedData.Count;
			// Example: craftTime 20, count 3 and snapshot 0.5 give a total of 60 seconds, resumed
			// at 30 seconds, so the bar starts at 0.5.
			crafting = Craft(_savedData.ID, craftTime * multiplier,  _savedData.snapshotCraftTime * craftTime * multiplier);
			StartCoroutine(crafting);
		}
	}
	
	/// <summary>
	/// XML-saved craft state: ID is the item, Count is the multiplier, and snapshotCraftTime is the
	/// progress fraction.
	/// </summary>
	public class CraftSaveData
	{
		public int ID;
		public int Count;
		public float snapshotCraftTime;
	}
}
