using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using GameItems;
using UnityEngine;

/// <summary>
/// Talks to the game server and the rating server. The Cmd* handlers run on the socket thread and
/// only store data and raise flags; Update reads the flags on the main thread and hands the data on.
/// </summary>
public class NetworkController : SingletonMonoBehaviour<NetworkController>
{
	// Where the servers are; a host points these elsewhere before connecting.
	public static string serverAddress = "127.0.0.1";
	public static int serverPort = 7001;
	public static string ratingAddress = "127.0.0.1";
	public static int ratingPort = 7002;

	public static string deviceIdentifier => SystemInfo.deviceUniqueIdentifier;

	public TcpConnect TcpServer;
	public TcpConnect RatingSever;

	public AccountInfo AccountInfo = new AccountInfo();
	public PersonInfo PersonInfo = new PersonInfo();

	public bool AccountTokenReady;
	public bool PersonTokenReady;
	public bool AccountsDroped;
	public bool RatingSaved;

	public long ItemDataId;
	public int CraftTime;
	public int CraftMultipier;
	public int CraftItemId;
	public float CurrentCraftTime;
	public List<ItemData> ChangedCraftItems;
	public bool ReadyToStartCraft;
	public bool CraftRefused;
	// Read and cleared by CraftManager when the craft tab opens.
	public bool ReadyToContinueLastCraft;

	public ItemDataInfo CraftedItem;
	public bool ItemCrafted;

	public List<ItemDataInfo> BreakCraftItems = new List<ItemDataInfo>();
	public bool ReadyToBreakCraft;

	public int SkippedCraftItemId;
	public bool CraftItemSkipped;

	public List<CraftRecord> CraftRecords = new List<CraftRecord>();
	public bool CraftRecordReady;

	public List<BalanceManager.Resource> ShopList;
	public bool ShopListReady;
	public List<BalanceManager.Resource> SourceList;
	public bool SourceListReady;

	public int EnableWorkbenches;
	public bool WorkbenchesVerified;

	private LocationListItem[] _locationList;

	/// <summary>
	/// Leaves TcpServer null when the game server cannot be reached, and plays multiplayer only
	/// when it can.
	/// </summary>
	public void Connect()
	{
		TcpServer = Open(serverAddress, serverPort);
		MySingleton.isMultiplayer = TcpServer != null;
	}

	public void RatingConnect()
	{
		RatingSever = Open(ratingAddress, ratingPort);
	}

	private static TcpConnect Open(string ip, int port)
	{
		TcpConnect connection = new TcpConnect();
		try
		{
			connection.Connect(ip, port);
			return connection.IsConnected ? connection : null;
		}
		catch (SocketException)
		{
			return null;
		}
	}

	/// <summary>
	/// Creates the account on this device; its token asks for the person, whose token asks for the
	/// player's data (see Update).
	/// </summary>
	public void Authorization()
	{
		AccountInfo.accountName = deviceIdentifier;
		AccountInfo.externalId = deviceIdentifier;
		TcpServer.SendCommand(new CmdCreateNewAccount().Data(AccountInfo.accountName, AccountInfo.externalId, "", "", "", AccountInfo.externalId, AccountInfo.money, deviceIdentifier));
	}

	private void RequestPlayerData()
	{
		string token = PersonInfo.token;
		TcpServer.SendCommand(new CmdGetStats().Data(token, deviceIdentifier));
		TcpServer.SendCommand(new CmdGetCraftRecord().Data(token, deviceIdentifier));
		TcpServer.SendCommand(new CmdGetShopItem().Data(token, deviceIdentifier));
		TcpServer.SendCommand(new CmdGetSource().Data(token, deviceIdentifier));
		TcpServer.SendCommand(new CmdGetLocationList().Data(token, deviceIdentifier));
		TcpServer.SendCommand(new CmdLastCraft().Data(token, deviceIdentifier));
		// A craft that lastCraft finds still running ends with the server's endCraft, as in DoCraft.
		TcpServer.RegisterCommand(new CmdEndCraft().Data());
		TcpServer.SendCommand(new CmdVerifyWorkbenches().Data(token, deviceIdentifier, CraftManager.instance.enabledWorkbenches));
	}

	/// <summary>
	/// The server answers doCraft at once and sends endCraft when the craft is done.
	/// </summary>
	public void DoCraft(int craftId, int count)
	{
		TcpServer.SendCommand(new CmdDoCraft().Data(PersonInfo.token, deviceIdentifier, craftId, count));
		TcpServer.RegisterCommand(new CmdEndCraft().Data());
	}

	public void BreakCraft()
	{
		TcpServer.SendCommand(new CmdBreakCraft().Data(PersonInfo.token, deviceIdentifier));
	}

	public void FinishCraft()
	{
		TcpServer.SendCommand(new CmdFinishCraft().Data(PersonInfo.token, deviceIdentifier));
	}

	public void ChangeItemData(ItemData item)
	{
		TcpServer.SendCommand(new CmdChangeItemData().Data(PersonInfo.token, deviceIdentifier, item));
	}

	public void GetItemData(int itemId)
	{
		TcpServer.SendCommand(new CmdGetItemData().Data(PersonInfo.token, deviceIdentifier, itemId));
	}

	/// <summary>
	/// Called on the socket thread; the list is placed in the world by the next Update.
	/// </summary>
	public void PopulateEnvironmentList(LocationListItem[] items)
	{
		_locationList = items;
	}

	void Update()
	{
		if (AccountTokenReady)
		{
			AccountTokenReady = false;
			TcpServer.SendCommand(new CmdCreateNewPerson().Data(AccountInfo.token, deviceIdentifier, AccountInfo.accountName, PersonInfo.gender, PersonInfo.skincolor, PersonInfo.roomId));
		}

		if (PersonTokenReady)
		{
			PersonTokenReady = false;
			RequestPlayerData();
		}

		if (CraftRecordReady)
		{
			CraftRecordReady = false;
			// The recipes replace the craft table that CraftManager reads.
			var craftDB = InventoryDB.new_craftDB._connection;
			craftDB.DeleteAll<CraftRecord>();
			craftDB.InsertAll(CraftRecords);
		}

		if (ShopListReady)
		{
			ShopListReady = false;
			BalanceManager.ShopBalance = ShopList;
		}

		if (SourceListReady)
		{
			SourceListReady = false;
			BalanceManager.SourceBalance = SourceList;
		}

		if (WorkbenchesVerified)
		{
			WorkbenchesVerified = false;
			CraftManager.instance.enabledWorkbenches = EnableWorkbenches;
		}

		if (ReadyToStartCraft)
		{
			ReadyToStartCraft = false;
			// The server took the ingredients: each changed item is set to the count it now has.
			foreach (ItemData item in ChangedCraftItems)
				InventoryDB.inventoryDB.AddItem(item.id, item.stackCount - InventoryDB.inventoryDB.GetRecord(item.id).count, true);
			CraftManager.instance.ContinueCraft(CraftItemId, CraftMultipier, CraftTime, 0f);
		}

		if (CraftRefused)
		{
			CraftRefused = false;
			CraftManager.instance.CraftFail();
		}

		if (ItemCrafted)
		{
			ItemCrafted = false;
			CraftManager.instance.FinishCraftFromServer(CraftedItem);
		}

		if (ReadyToBreakCraft)
		{
			ReadyToBreakCraft = false;
			CraftManager.instance.CancelCraft(BreakCraftItems);
		}

		if (CraftItemSkipped)
		{
			CraftItemSkipped = false;
			CraftManager.instance.SkipCraft(SkippedCraftItemId);
		}

		if (_locationList != null)
		{
			LocationListItem[] items = _locationList;
			_locationList = null;
			foreach (LocationListItem item in items)
				PlaceSource(item);
		}
	}

	/// <summary>
	/// A location item is a resource source (objectID is its source id) standing at the item's
	/// position with hp left; it is spawned from the world's source prefab of that name.
	/// </summary>
	private void PlaceSource(LocationListItem item)
	{
		string sourceName = BalanceManager.GetItemRes((int)item.objectID).Name;
		GameObject prefab = TreeManager.Instance.trees.First(tree => tree.name == sourceName);
		GameObject source = SmartPool.Instance.Spawn(prefab,
			new Vector3(item.posX, item.posY, item.posZ),
			new Quaternion(item.quaternionX, item.quaternionY, item.quaternionZ, item.quaternionW));
		StartCoroutine(SetHealth(source.GetComponent<EnvironmentItemSource>(), item.hp));
	}

	private IEnumerator SetHealth(EnvironmentItemSource source, float hp)
	{
		// The source sets its full health in its own Start, so its server hp is applied after it.
		yield return null;
		source.health = hp;
	}
}
