/*
 * Tests NetworkController's TCP line exchange against a TcpListener on a free loopback port, whose
 * number is stored in the static serverPort before Connect. One test plays the login, with an
 * account line out and a token reply in, then a person line out. Another connects to a closed
 * port. The third feeds a shop reply straight to CmdGetShopItem. The tests reset isMultiplayer and
 * ShopBalance where they set them.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class NetworkTests
{
	[Fact]
	public void AuthorizationSendsTheAccountAndItsTokenAsksForThePerson()
	{
		// Port 0 lets the system choose a free port.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		NetworkController.serverPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		var go = new GameObject();
		var nc = go.AddComponent<NetworkController>();
		nc.Connect();
		using var server = listener.AcceptTcpClient();
		var reader = new StreamReader(server.GetStream());
		var writer = new StreamWriter(server.GetStream()) { AutoFlush = true };

		nc.Authorization();
		string account = reader.ReadLine();
		Assert.StartsWith("{\"newAccount\":", account);
		Assert.Contains("\"accountDeviceId\":\"" + NetworkController.deviceIdentifier + "\"", account);

		writer.Write("{\"cmd\":\"newAccount\",\"data\":[{\"accountToken\":\"acc-1\"}]}\n");
		var clock = Stopwatch.StartNew();
		while (!nc.AccountTokenReady && clock.ElapsedMilliseconds < 5000) System.Threading.Thread.Sleep(10);
		// Once the token flag is set, one frame lets the controller send newPerson with acc-1 and
		// clear the flag.
		Engine.Step(1f / 30);
		string person = reader.ReadLine();
		Assert.StartsWith("{\"newPerson\":{\"accountToken\":\"acc-1\"", person);
		Assert.False(nc.AccountTokenReady);

		// Closing the server side ends the client's receive loop quietly.
		server.Close();
		listener.Stop();
		MySingleton.isMultiplayer = false;
		Object.DestroyImmediate(go);
	}

	[Fact]
	public void WithoutAServerConnectLeavesNoConnectionAndNoMultiplayer()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		NetworkController.serverPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		// Stopped at once, so the port refuses the connection.
		listener.Stop();
		var go = new GameObject();
		var nc = go.AddComponent<NetworkController>();
		nc.Connect();
		Assert.Null(nc.TcpServer);
		Assert.False(MySingleton.isMultiplayer);
		Object.DestroyImmediate(go);
	}

	[Fact]
	public void TheServersShopListReplacesTheShopBalance()
	{
		MySingleton.isMultiplayer = true;
		var go = new GameObject();
		var nc = go.AddComponent<NetworkController>();
		// The price 9.5 ends up in the entry's HP as 9.
		new CmdGetShopItem().ProcessCommand("{\"cmd\":\"getShopItem\",\"data\":[{\"shopItemId\":3,\"shopItemName\":\"Axe\",\"shopItemType\":\"Tree\",\"shopItemPrice\":9.5,\"shopDrop\":[]}]}");
		// One frame applies the received list and clears ShopListReady.
		Engine.Step(1f / 30);
		Assert.False(nc.ShopListReady);
		Assert.Equal("Axe", BalanceManager.ShopBalance[0].Name);
		Assert.Equal(9, BalanceManager.ShopBalance[0].HP);

		BalanceManager.ShopBalance = null;
		MySingleton.isMultiplayer = false;
		Object.DestroyImmediate(go);
	}
}
