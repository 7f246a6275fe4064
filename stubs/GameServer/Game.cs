// Stand-in of the game's TCP server and rating server: in-memory accounts, persons, items, crafts, locations and ratings, one handler per command name.
//
// Every reply is {"cmd":NAME,"data":[...]} with the fields the src handler of NAME reads. A request that fails
// gets {"cmd":NAME,"data":[],"error":CODE,"message":TEXT} with CODE from CommandProcessor.ERROR_CODE; the
// empty data keeps every src handler's loop safe. The read-only tables (getShopItem, getSource, getItemParam,
// getCraftRecord) are the rows of the data file, given as they stand; its craftRecords are the recipes that
// doCraft, breakCraft and verifyCraftIngridients check against the person's items (an item without recipe
// rows needs nothing), and its itemParams craftTime (else the largest recipe timer, else --craft-time) is the
// time of one unit. A craft ends by its time or by finishCraft; the server then sends endCraft with the item's row
// on the connection that last asked its person's lastCraft (a person logging in with newPerson, which gives a device
// its person back, is away until then). Rating
// categories: scoreType 1..5 = scoreVip, scoreSurvival, scoreHunting, scoreResource, scoreSaviour; saveRating adds
// the sent scores (the client zeroes its totals after each save) per device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

/// <summary>One client connection; Send writes a line of the server's own on it, null once it is closed.</summary>
sealed class Conn
{
	public string Ip;
	public Func<string, Task> Send;
}

static class Game
{
	enum Err { DATA_FAIL = -1, JSON_ERROR_REQUEST = -2, ACCOUNT_NOT_FOUND = -3, ACCOUNT_BANNED = -4, LOGIC_ERROR = -5 }

	sealed class Fail : Exception
	{
		public readonly Err Code;
		public Fail(Err code, string message) : base(message) { Code = code; }
	}

	sealed class Account { public int Id; public string Token, Name, ExternalId, DeviceId, Uid; public float Money; }

	public sealed class Person
	{
		public int Id, AccountId, Gender, RoomId, IsBan, Workbenches;
		public string Token, DeviceId, Name, Skin, Ip;
		public object Stats;
		public List<Item> Items = new List<Item>();
		public Dictionary<long, Loc> Objects = new Dictionary<long, Loc>();
		public List<Loc> Track = new List<Loc>();
		public Craft Craft;
		/// <summary>The connection that last asked lastCraft, none from newPerson until then; endCraft goes there.</summary>
		public Conn Conn;
	}

	/// <summary>ItemDataInfo as the client reads it.</summary>
	public sealed class Item { public long itemDataId; public int count, durability, placeId, slot, itemId, chestId, chestExtId; }

	/// <summary>LocationListItem as the client reads it; the person's own track uses the same row.</summary>
	public sealed class Loc
	{
		public int locationId, objectType;
		public float posX, posY, posZ, quaternionW, quaternionX, quaternionY, quaternionZ, dirX, dirY, dirZ, hp;
		public string saveTime, animationID;
		public long objectID;
		[JsonIgnore] public DateTime Time;
	}

	public sealed class Craft { public int ItemId, Count, Seconds; public long RowId; public DateTime Start; public List<(int id, int n)> Used; }

	sealed class Score { public int Id; public string Device, Uid, Name, Country; public int[] Points = new int[6]; }

	static readonly string[] scoreFields = { null, "scoreVip", "scoreSurvival", "scoreHunting", "scoreResource", "scoreSaviour" };
	static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
	static readonly object sync = new object();
	static readonly List<Account> accounts = new List<Account>();
	static readonly List<Person> persons = new List<Person>();
	static readonly List<Score> scores = new List<Score>();
	static int lastAccount, lastPerson, lastLocation;
	static long lastItem = 999; // item data ids start at 1000, above the game's item ids (< 125), so getItemData takes either
	static JsonArray shopItems = new JsonArray(), sources = new JsonArray(), itemParams = new JsonArray(), craftRecords = new JsonArray();
	public static int DefaultCraftTime = 5;

	static readonly Dictionary<string, Func<Conn, JsonObject, object>> handlers = new Dictionary<string, Func<Conn, JsonObject, object>>
	{
		["newAccount"] = NewAccount, ["getAccount"] = GetAccount, ["changeAccount"] = ChangeAccount,
		["dropAllAccounts"] = DropAllAccounts, ["deleteAll"] = DeleteAll,
		["newPerson"] = NewPerson, ["changePerson"] = ChangePerson,
		["getPersonByAccountId"] = (c, q) => PersonRows(persons.Where(p => p.AccountId == I(q, "accountId"))),
		["getPersonByExternalId"] = (c, q) => PersonRows(persons.Where(p => accounts.Any(a => a.Id == p.AccountId && a.ExternalId == S(q, "externalId")))),
		["getStats"] = (c, q) => Rows(P(c, q).Stats),
		["changeStats"] = ChangeStats,
		["getItemData"] = GetItemData, ["changeItemData"] = (c, q) => Rows(ChangeItem(P(c, q), q)),
		["changeItemsData"] = ChangeItems, ["deleteItemData"] = DeleteItem,
		["getShopItem"] = (c, q) => Table(c, q, shopItems), ["getSource"] = (c, q) => Table(c, q, sources),
		["getItemParam"] = (c, q) => Table(c, q, itemParams), ["getCraftRecord"] = (c, q) => Table(c, q, craftRecords),
		["doCraft"] = DoCraft, ["lastCraft"] = LastCraft, ["finishCraft"] = FinishCraft,
		["breakCraft"] = BreakCraft, ["verifyCraftIngridients"] = VerifyIngredients, ["verifyWorkbenches"] = VerifyWorkbenches,
		["changeLocation"] = ChangeLocation, ["changeHp"] = ChangeHp, ["doHit"] = DoHit, ["deleteLocation"] = DeleteLocation,
		["changePersonLocation"] = ChangePersonLocation, ["getLocationList"] = (c, q) => P(c, q).Objects.Values.ToList(),
		["getLocationByUserId"] = (c, q) => Track(q, false), ["getLocationByUserIdAndTime"] = (c, q) => Track(q, true),
		["saveRating"] = SaveRating, ["getRating"] = (c, q) => Ranking(I(q, "ratingType")),
		["getRatingAll"] = (c, q) => Enumerable.Range(1, 5).Select(t => new { results = Ranking(t) }).ToList(),
	};

	/// <summary>Reads the server's tables: {"shopItems":[...],"sources":[...],"itemParams":[...],"craftRecords":[...]}, rows in the reply shapes.</summary>
	public static void Load(string path)
	{
		if (!File.Exists(path))
		{
			Console.WriteLine("no data file " + path + ": shop, sources, item params and recipes are empty");
			return;
		}
		JsonObject data = JsonNode.Parse(File.ReadAllText(path)).AsObject();
		shopItems = data["shopItems"] as JsonArray ?? shopItems;
		sources = data["sources"] as JsonArray ?? sources;
		itemParams = data["itemParams"] as JsonArray ?? itemParams;
		craftRecords = data["craftRecords"] as JsonArray ?? craftRecords;
		Console.WriteLine($"data {path}: {shopItems.Count} shop items, {sources.Count} sources, {itemParams.Count} item params, {craftRecords.Count} recipe rows");
	}

	public static string Handle(Conn conn, string line, out string summary)
	{
		string name = "error";
		try
		{
			JsonObject root = JsonNode.Parse(line).AsObject();
			if (root.Count != 1)
				throw new Fail(Err.JSON_ERROR_REQUEST, "a request is one object {\"commandName\":{fields}}");
			KeyValuePair<string, JsonNode> request = root.First();
			name = request.Key;
			if (!handlers.TryGetValue(name, out Func<Conn, JsonObject, object> handler))
				throw new Fail(Err.JSON_ERROR_REQUEST, "unknown command");
			JsonNode node;
			lock (sync) // the rows are serialized inside the lock: some are the live lists
				node = JsonSerializer.SerializeToNode(handler(conn, request.Value as JsonObject ?? new JsonObject()), json);
			summary = name + " -> " + node.AsArray().Count;
			return new JsonObject { ["cmd"] = name, ["data"] = node }.ToJsonString();
		}
		catch (Exception e)
		{
			Err code = e is Fail f ? f.Code : e is JsonException || e is InvalidOperationException ? Err.JSON_ERROR_REQUEST : Err.DATA_FAIL;
			summary = name + " -> error " + (int)code + " " + e.Message;
			return new JsonObject { ["cmd"] = name, ["data"] = new JsonArray(), ["error"] = (int)code, ["message"] = e.Message }.ToJsonString();
		}
	}

	// ---- request fields

	static string S(JsonObject q, string k) => q[k] is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : "";

	static double D(JsonObject q, string k) => q[k] is JsonValue v && v.TryGetValue(out double d) ? d
		: double.TryParse(S(q, k), NumberStyles.Float, CultureInfo.InvariantCulture, out double p) ? p : 0;

	static int I(JsonObject q, string k) => (int)D(q, k);
	static long L(JsonObject q, string k) => (long)D(q, k);
	static float F(JsonObject q, string k) => (float)D(q, k);
	static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
	static List<object> Rows(params object[] rows) => rows.Where(r => r != null).ToList();

	/// <summary>The person named by personToken.</summary>
	static Person P(Conn c, JsonObject q)
	{
		Person p = persons.FirstOrDefault(x => x.Token == S(q, "personToken"));
		if (p == null)
			throw new Fail(Err.ACCOUNT_NOT_FOUND, "no person with this personToken");
		if (p.IsBan != 0)
			throw new Fail(Err.ACCOUNT_BANNED, "person banned");
		return p;
	}

	static JsonArray Table(Conn c, JsonObject q, JsonArray table)
	{
		try { P(c, q); } catch (Fail) { }
		return table;
	}

	// ---- accounts and persons

	static object NewAccount(Conn c, JsonObject q)
	{
		string device = S(q, "accountDeviceId"), uid = S(q, "accountUid");
		Account a = accounts.LastOrDefault(x => device != "" && x.DeviceId == device && x.Uid == uid);
		if (a == null)
			accounts.Add(a = new Account { Id = ++lastAccount, Token = NewToken(), DeviceId = device, Uid = uid, ExternalId = uid, Money = F(q, "money") });
		a.Name = S(q, "accountName");
		return Rows(new { accountToken = a.Token, accountId = a.Id });
	}

	static Account FindAccount(JsonObject q)
	{
		string ext = S(q, "externalId"), device = S(q, "deviceId");
		int id = I(q, "accountId");
		return (id > 0 ? accounts.LastOrDefault(a => a.Id == id) : null)
			?? (ext != "" ? accounts.LastOrDefault(a => a.ExternalId == ext) : null)
			?? (device != "" ? accounts.LastOrDefault(a => a.DeviceId == device) : null)
			?? throw new Fail(Err.ACCOUNT_NOT_FOUND, "no such account");
	}

	static object GetAccount(Conn c, JsonObject q)
	{
		string ext = S(q, "externalId");
		List<Account> found = ext != "" ? accounts.Where(a => a.ExternalId == ext).ToList() : new List<Account> { FindAccount(q) };
		if (found.Count == 0)
			throw new Fail(Err.ACCOUNT_NOT_FOUND, "no account with this externalId");
		return found.Select(a => new { accountId = a.Id, accountName = a.Name, externalId = a.ExternalId, isBan = persons.Any(p => p.AccountId == a.Id && p.IsBan != 0) ? 1 : 0, banBegin = "", banEnd = "", money = a.Money, token = a.Token }).ToList();
	}

	static object ChangeAccount(Conn c, JsonObject q)
	{
		JsonObject byIdOrDevice = new JsonObject { ["accountId"] = I(q, "accountId"), ["deviceId"] = S(q, "deviceId") };
		Account a = FindAccount(byIdOrDevice);
		if (S(q, "accountName") != "")
			a.Name = S(q, "accountName");
		if (S(q, "externalId") != "")
			a.ExternalId = S(q, "externalId");
		return Rows(new { accountId = a.Id });
	}

	static object DropAllAccounts(Conn c, JsonObject q)
	{
		List<object> rows = accounts.Select(a => (object)new { accountId = (long)a.Id }).ToList();
		accounts.Clear();
		persons.Clear();
		return rows;
	}

	static object DeleteAll(Conn c, JsonObject q)
	{
		Account a = accounts.FirstOrDefault(x => x.Token == S(q, "accountToken")) ?? throw new Fail(Err.ACCOUNT_NOT_FOUND, "no account with this accountToken");
		accounts.Remove(a);
		persons.RemoveAll(p => p.AccountId == a.Id);
		return Rows(new { accountId = (long)a.Id });
	}

	/// <summary>The account's person on this device, as newAccount gives a device its account back; else a new one.</summary>
	static object NewPerson(Conn c, JsonObject q)
	{
		Account a = accounts.FirstOrDefault(x => x.Token == S(q, "accountToken")) ?? throw new Fail(Err.ACCOUNT_NOT_FOUND, "no account with this accountToken");
		string device = S(q, "personDeviceId");
		Person p = persons.LastOrDefault(x => device != "" && x.AccountId == a.Id && x.DeviceId == device);
		if (p == null)
			persons.Add(p = new Person { Id = ++lastPerson, Token = NewToken(), AccountId = a.Id, DeviceId = device });
		(p.Name, p.Gender, p.Skin, p.RoomId, p.Ip, p.Conn) = (S(q, "personName"), I(q, "personGender"), S(q, "personSkinColor"), I(q, "roomId"), c.Ip, null);
		return Rows(new { personToken = p.Token });
	}

	static object ChangePerson(Conn c, JsonObject q)
	{
		Person p = persons.FirstOrDefault(x => x.Id == I(q, "userId")) ?? throw new Fail(Err.ACCOUNT_NOT_FOUND, "no person with this userId");
		p.Gender = I(q, "gender");
		p.Skin = S(q, "skincolor");
		p.IsBan = I(q, "isBan");
		p.DeviceId = S(q, "deviceId");
		p.Ip = S(q, "lastIP") != "" ? S(q, "lastIP") : c.Ip;
		p.RoomId = I(q, "roomId");
		p.Name = S(q, "userName");
		return PersonRows(new[] { p });
	}

	/// <summary>PersonInfo rows; its deviceId is an int, so a device id that is no number reads 0.</summary>
	static object PersonRows(IEnumerable<Person> list) => list.Select(p => new
	{
		token = p.Token, userId = p.Id, gender = p.Gender, skincolor = p.Skin, accountId = p.AccountId, isBan = p.IsBan,
		deviceId = int.TryParse(p.DeviceId, out int d) ? d : 0, lastIP = p.Ip, roomId = p.RoomId, userName = p.Name,
	}).ToList();

	static object ChangeStats(Conn c, JsonObject q)
	{
		Person p = P(c, q);
		p.Stats = new
		{
			health = F(q, "health"), eat = F(q, "eat"), warm = F(q, "warm"), water = F(q, "water"),
			saveTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), personLevel = F(q, "personLevel"), stamina = F(q, "stamina"), personId = (long)p.Id,
		};
		return Rows(new { personId = (long)p.Id });
	}

	// ---- items

	static object GetItemData(Conn c, JsonObject q)
	{
		Person p = P(c, q);
		long id = L(q, "itemDataId");
		if (id == 0)
			return p.Items;
		List<Item> rows = p.Items.Where(i => i.itemDataId == id).ToList();
		return rows.Count > 0 ? rows : p.Items.Where(i => i.itemId == id).ToList();
	}

	/// <summary>Sets a row: by itemDataId when given, else the row of the same item and place; a count of 0 or less removes it.</summary>
	static object ChangeItem(Person p, JsonObject q)
	{
		Item v = new Item
		{
			itemDataId = L(q, "itemDataId"), count = I(q, "count"), durability = I(q, "durability"), placeId = I(q, "placeId"),
			slot = I(q, "slot"), itemId = I(q, "itemId"), chestId = I(q, "chestId"), chestExtId = I(q, "chestExtId"),
		};
		Item row = v.itemDataId != 0 ? p.Items.FirstOrDefault(i => i.itemDataId == v.itemDataId) ?? throw new Fail(Err.DATA_FAIL, "no item data " + v.itemDataId)
			: p.Items.FirstOrDefault(i => i.itemId == v.itemId && i.placeId == v.placeId && i.slot == v.slot && i.chestId == v.chestId && i.chestExtId == v.chestExtId);
		if (row == null)
		{
			if (v.count <= 0)
				return new { itemDataId = 0L };
			p.Items.Add(row = new Item { itemDataId = ++lastItem });
		}
		(row.count, row.durability, row.placeId, row.slot, row.itemId, row.chestId, row.chestExtId) = (v.count, v.durability, v.placeId, v.slot, v.itemId, v.chestId, v.chestExtId);
		if (row.count <= 0)
			p.Items.Remove(row);
		return new { row.itemDataId };
	}

	static object ChangeItems(Conn c, JsonObject q)
	{
		Person p = P(c, q);
		return (q["itemDataList"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(row => ChangeItem(p, row)).ToList();
	}

	static object DeleteItem(Conn c, JsonObject q)
	{
		Person p = P(c, q);
		long id = L(q, "itemDataId");
		if (p.Items.RemoveAll(i => i.itemDataId == id) == 0)
			throw new Fail(Err.DATA_FAIL, "no item data " + id);
		return Rows(new { itemDataId = id });
	}

	static int Have(Person p, int itemId) => p.Items.Where(i => i.itemId == itemId).Sum(i => i.count);

	/// <summary>Adds n of an item to its first row (or to a new row numbered rowId) and returns the row.</summary>
	static Item Give(Person p, int itemId, int n, long rowId = 0)
	{
		Item row = p.Items.FirstOrDefault(i => i.itemDataId == rowId) ?? p.Items.FirstOrDefault(i => i.itemId == itemId);
		if (row == null)
			p.Items.Add(row = new Item { itemDataId = rowId != 0 ? rowId : ++lastItem, itemId = itemId });
		row.count += n;
		return row;
	}

	// ---- crafts

	/// <summary>The ingredients of count units of an item, from the data file's recipe rows.</summary>
	static List<(int id, int n)> Needs(int craftId, int count) => craftRecords.OfType<JsonObject>()
		.Where(r => I(r, "item_id") == craftId).GroupBy(r => I(r, "res_id")).Select(g => (g.Key, g.Sum(r => I(r, "res_count")) * count)).ToList();

	static void CheckIngredients(Person p, List<(int id, int n)> needs)
	{
		foreach ((int id, int n) in needs)
			if (Have(p, id) < n)
				throw new Fail(Err.LOGIC_ERROR, $"not enough of item {id}: {Have(p, id)} of {n}");
	}

	/// <summary>Seconds for one unit: the item's craftTime in itemParams, else its largest recipe timer, else --craft-time.</summary>
	static int UnitSeconds(int craftId)
	{
		double param = itemParams.OfType<JsonObject>().Where(r => I(r, "itemId") == craftId).Select(r => D(r, "craftTime")).FirstOrDefault();
		int timer = craftRecords.OfType<JsonObject>().Where(r => I(r, "item_id") == craftId).Select(r => I(r, "timer")).DefaultIfEmpty(0).Max();
		return param > 0 ? (int)Math.Ceiling(param) : timer > 0 ? timer : DefaultCraftTime;
	}

	static double Elapsed(Craft k) => (DateTime.UtcNow - k.Start).TotalSeconds;

	/// <summary>Gives the crafted units to the person (10 arrows, item 22, a unit, as the client adds them) and clears the craft.</summary>
	static Item Complete(Person p)
	{
		Item row = Give(p, p.Craft.ItemId, (p.Craft.ItemId != 22 ? 1 : 10) * p.Craft.Count, p.Craft.RowId);
		p.Craft = null;
		return row;
	}

	/// <summary>Ends craft k if it still runs: completes it and sends endCraft with the item's row on the person's connection.</summary>
	static void End(Person p, Craft k)
	{
		string line;
		lock (sync)
		{
			if (p.Craft != k)
				return;
			line = new JsonObject { ["cmd"] = "endCraft", ["data"] = JsonSerializer.SerializeToNode(Rows(Complete(p)), json) }.ToJsonString();
		}
		p.Conn?.Send?.Invoke(line);
	}

	static Craft Running(Person p) => p?.Craft ?? throw new Fail(Err.LOGIC_ERROR, "no craft in progress");

	static object DoCraft(Conn c, JsonObject q)
	{
		Person p = P(c, q);
		if (p.Craft != null && Elapsed(p.Craft) < p.Craft.Seconds)
			throw new Fail(Err.LOGIC_ERROR, "a craft is in progress");
		if (p.Craft != null)
			End(p, p.Craft);
		int craftId = I(q, "craftId"), count = Math.Max(1, I(q, "count"));
		List<(int id, int n)> needs = Needs(craftId, count);
		CheckIngredients(p, needs);
		List<Item> changed = new List<Item>();
		foreach ((int id, int n) in needs)
		{
			int left = n;
			foreach (Item row in p.Items.Where(i => i.itemId == id && i.count > 0).ToList())
			{
				int take = Math.Min(left, row.count);
				row.count -= take;
				left -= take;
				changed.Add(row);
				if (row.count == 0)
					p.Items.Remove(row);
			}
		}
		long rowId = p.Items.FirstOrDefault(i => i.itemId == craftId)?.itemDataId ?? ++lastItem;
		Craft k = p.Craft = new Craft { ItemId = craftId, Count = count, Seconds = UnitSeconds(craftId) * count, RowId = rowId, Start = DateTime.UtcNow, Used = needs };
		// A craft that ends while its person is away waits for the next lastCraft.
		Task.Delay(TimeSpan.FromSeconds(k.Seconds)).ContinueWith(_ => { if (p.Conn?.Send != null) End(p, k); });
		// The client multiplies doCraft's time by the count itself (CraftManager.ContinueCraft).
		return Rows(new { itemDataId = rowId.ToString(CultureInfo.InvariantCulture), craftTime = UnitSeconds(craftId), itemData = changed });
	}

	/// <summary>craftTime is the whole craft's seconds and curTime the milliseconds gone; itemId 0 means no craft; one that ended while its person was away ends now, after this reply.</summary>
	static object LastCraft(Conn c, JsonObject q)
	{
		Person p = P(c, q);
		p.Conn = c;
		Craft k = p.Craft;
		if (k == null)
			return Rows(new { itemId = 0, count = 0, craftTime = 0, curTime = 0 });
		object row = new { itemId = k.ItemId, count = k.Count, craftTime = k.Seconds, curTime = (int)(Math.Min(Elapsed(k), k.Seconds) * 1000) };
		if (Elapsed(k) >= k.Seconds)
			End(p, k);
		return Rows(row);
	}

	/// <summary>Skips the rest of the craft: it ends now.</summary>
	static object FinishCraft(Conn c, JsonObject q)
	{
		Person p = P(c, q);
		int itemId = Running(p).ItemId;
		End(p, p.Craft);
		return Rows(new { itemId });
	}

	static object BreakCraft(Conn c, JsonObject q)
	{
		Person p = P(c, q);
		List<(int id, int n)> used = Running(p).Used;
		p.Craft = null;
		return used.Select(u => Give(p, u.id, u.n)).ToList();
	}

	static object VerifyIngredients(Conn c, JsonObject q)
	{
		Person p = P(c, q);
		CheckIngredients(p, Needs(I(q, "craftId"), Math.Max(1, I(q, "multi"))));
		return Rows(new { craftIngridientsId = I(q, "craftId") });
	}

	/// <summary>The server learns the person's workbenches only from the client; it keeps and returns them.</summary>
	static object VerifyWorkbenches(Conn c, JsonObject q)
	{
		Person p = P(c, q);
		p.Workbenches = I(q, "enableWorkbenches");
		return Rows(new { workbenchesId = p.Workbenches });
	}

	// ---- locations

	static void SetPose(Loc l, JsonObject q)
	{
		(l.posX, l.posY, l.posZ) = (F(q, "posX"), F(q, "posY"), F(q, "posZ"));
		(l.quaternionW, l.quaternionX, l.quaternionY, l.quaternionZ) = (F(q, "quaternionW"), F(q, "quaternionX"), F(q, "quaternionY"), F(q, "quaternionZ"));
		(l.dirX, l.dirY, l.dirZ) = (F(q, "dirX"), F(q, "dirY"), F(q, "dirZ"));
		l.animationID = S(q, "animationID");
		l.Time = DateTime.UtcNow;
		l.saveTime = Now();
	}

	/// <summary>A world object of the person; a new one starts with the HP of the source whose id is its objectType, else 100 (BalanceManager.Resource's default).</summary>
	static Loc Object(Person p, long objectID, int objectType)
	{
		if (p.Objects.TryGetValue(objectID, out Loc l))
			return l;
		JsonObject source = sources.OfType<JsonObject>().FirstOrDefault(s => I(s, "sourceId") == objectType);
		return p.Objects[objectID] = new Loc { locationId = ++lastLocation, objectID = objectID, objectType = objectType, hp = source != null ? F(source, "sourceHp") : 100, saveTime = Now(), Time = DateTime.UtcNow };
	}

	static object ChangeLocation(Conn c, JsonObject q)
	{
		Loc l = Object(P(c, q), L(q, "objectID"), I(q, "objectType"));
		l.objectType = I(q, "objectType");
		SetPose(l, q);
		return Rows(new { l.objectID });
	}

	static object ChangeHp(Conn c, JsonObject q)
	{
		Loc l = Object(P(c, q), L(q, "objectID"), I(q, "objectType"));
		l.hp = F(q, "hp");
		l.saveTime = Now();
		return Rows(new { l.objectID });
	}

	/// <summary>A hit takes one HP from a known object; no item changes, so no DoHitInfo rows.</summary>
	static object DoHit(Conn c, JsonObject q)
	{
		if (!P(c, q).Objects.TryGetValue(L(q, "objectId"), out Loc l))
			throw new Fail(Err.DATA_FAIL, "no object " + L(q, "objectId"));
		l.hp = Math.Max(0, l.hp - 1);
		return Rows();
	}

	static object DeleteLocation(Conn c, JsonObject q)
	{
		long id = L(q, "objectID");
		if (!P(c, q).Objects.Remove(id))
			throw new Fail(Err.DATA_FAIL, "no object " + id);
		return Rows(new { objectID = id });
	}

	static object ChangePersonLocation(Conn c, JsonObject q)
	{
		Person p = P(c, q);
		Loc l = new Loc { locationId = ++lastLocation };
		SetPose(l, q);
		p.Track.Add(l);
		if (p.Track.Count > 1000)
			p.Track.RemoveAt(0);
		return Rows(new { l.locationId });
	}

	/// <summary>LocationObject rows of a person's own track: the last one, or all since fromTime (unix seconds or ms, or a date).</summary>
	static object Track(JsonObject q, bool sinceTime)
	{
		Person p = persons.FirstOrDefault(x => x.Id == I(q, "userId")) ?? throw new Fail(Err.ACCOUNT_NOT_FOUND, "no person with this userId");
		IEnumerable<Loc> track = p.Track.TakeLast(1);
		if (sinceTime)
		{
			string from = S(q, "fromTime");
			DateTime since = from == "" ? DateTime.MinValue
				: long.TryParse(from, out long n) ? (n > 100_000_000_000 ? DateTimeOffset.FromUnixTimeMilliseconds(n) : DateTimeOffset.FromUnixTimeSeconds(n)).UtcDateTime
				: DateTime.TryParse(from, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime t) ? t
				: throw new Fail(Err.JSON_ERROR_REQUEST, "fromTime is no time: " + from);
			track = p.Track.Where(l => l.Time >= since);
		}
		return track.Select(l => new
		{
			objectType = 0, objectId = p.Id, userId = p.Id, l.posX, l.posY, l.posZ, l.quaternionW, l.quaternionX, l.quaternionY, l.quaternionZ,
			animationID = float.TryParse(l.animationID, NumberStyles.Float, CultureInfo.InvariantCulture, out float a) ? a : 0, l.locationId, l.saveTime,
		}).ToList();
	}

	// ---- ratings

	static object SaveRating(Conn c, JsonObject q)
	{
		string device = S(q, "deviceUid");
		Score s = scores.FirstOrDefault(x => x.Device == device);
		if (s == null)
			scores.Add(s = new Score { Id = scores.Count + 1, Device = device });
		(s.Uid, s.Name, s.Country) = (S(q, "userUid"), S(q, "userName"), S(q, "userCountry"));
		for (int t = 1; t < scoreFields.Length; t++)
			s.Points[t] += I(q, scoreFields[t]);
		return Rows(new { accountId = s.Id });
	}

	/// <summary>GetRatingInfo rows of one category, best first (ties in order of first save), top 100; level is the place.</summary>
	static List<object> Ranking(int type)
	{
		if (type < 1 || type >= scoreFields.Length)
			throw new Fail(Err.JSON_ERROR_REQUEST, "ratingType is 1.." + (scoreFields.Length - 1));
		return scores.Where(s => s.Points[type] > 0).OrderByDescending(s => s.Points[type]).Take(100).Select((s, i) => (object)new
		{
			diviceUid = s.Device, userUid = s.Uid, userName = s.Name, userCountry = s.Country, score = s.Points[type], scoreType = type, level = i + 1,
		}).ToList();
	}
}
