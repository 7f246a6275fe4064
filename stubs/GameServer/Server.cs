// Stand-in of the game's TCP server and rating server: listeners on 127.0.0.1 and the line framing of src/TcpConnect.cs.
//
// Usage: GameServer PORT... [--key KEY --iv IV] [--data FILE] [--craft-time SECONDS]
// One listener per port (0 picks a free port), all served alike from one in-memory state (Game.cs).
// A request is one line {"commandName":{fields}}; the reply is one line {"cmd":"commandName","data":[...]}.
// TcpConnect matches a reply to the first pending command whose CommandName equals the text after the
// first `"cmd":"`, so "cmd" comes first and the JSON is compact. With a key both sides send each line as
// base64(AES-CBC-PKCS7(UTF-8 line + '\n', key = UTF-8 KEY, iv = UTF-8 IV)) + '\n'. Lines of the server's own
// (endCraft, Game.End) go the same way.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

static class Server
{
	static byte[] key, iv;

	static int Main(string[] args)
	{
		List<int> ports = new List<int>();
		string data = Path.Combine(AppContext.BaseDirectory, "data.json");
		for (int i = 0; i < args.Length; i++)
			switch (args[i])
			{
				case "--key": key = Encoding.UTF8.GetBytes(args[++i]); break;
				case "--iv": iv = Encoding.UTF8.GetBytes(args[++i]); break;
				case "--data": data = args[++i]; break;
				case "--craft-time": Game.DefaultCraftTime = int.Parse(args[++i]); break;
				default: ports.Add(int.Parse(args[i])); break;
			}
		if (ports.Count == 0 || (key == null) != (iv == null) || key?.Length == 0 || (key != null && (iv.Length != 16 || key.Length is not (16 or 24 or 32))))
		{
			Console.Error.WriteLine("usage: GameServer PORT... [--key KEY(16/24/32 bytes) --iv IV(16 bytes)] [--data FILE] [--craft-time SECONDS]");
			return 2;
		}
		Game.Load(data);
		foreach (int port in ports)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			int actual = ((IPEndPoint)listener.LocalEndpoint).Port;
			Console.WriteLine("listening on 127.0.0.1:" + actual);
			_ = Task.Run(() => Accept(listener, actual));
		}
		Console.Out.Flush();
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}

	static async Task Accept(TcpListener listener, int port)
	{
		while (true)
		{
			TcpClient client = await listener.AcceptTcpClientAsync();
			client.NoDelay = true;
			_ = Task.Run(() => Serve(client, port));
		}
	}

	static async Task Serve(TcpClient client, int port)
	{
		Conn conn = new Conn { Ip = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString() };
		using Aes aes = key == null ? null : Aes.Create();
		if (aes != null)
			aes.Key = key;
		SemaphoreSlim writing = new SemaphoreSlim(1);
		NetworkStream stream = client.GetStream();
		async Task Write(string line)
		{
			byte[] outBytes = aes == null
				? Encoding.UTF8.GetBytes(line + "\n")
				: Encoding.UTF8.GetBytes(Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(line + "\n"), iv)) + "\n");
			await stream.WriteAsync(outBytes);
		}
		conn.Send = async line =>
		{
			await writing.WaitAsync();
			try { await Write(line); Log(port, "sent " + line); }
			catch (Exception e) { Log(port, "not sent: " + e.Message); }
			finally { writing.Release(); }
		};
		try
		{
			using (client)
			using (stream)
			{
				byte[] buffer = new byte[65536];
				MemoryStream pending = new MemoryStream();
				int read;
				while ((read = await stream.ReadAsync(buffer)) > 0)
				{
					pending.Write(buffer, 0, read);
					byte[] bytes = pending.ToArray();
					int start = 0;
					for (int i = 0; i < bytes.Length; i++)
					{
						if (bytes[i] != '\n')
							continue;
						string line = Encoding.UTF8.GetString(bytes, start, i - start).Trim();
						start = i + 1;
						if (line.Length == 0)
							continue;
						if (aes != null)
						{
							try { line = Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(line), iv)).Trim(); }
							catch (Exception e) { Log(port, "undecryptable line dropped: " + e.Message); continue; }
						}
						// Held from the request to its reply, so a line that the request has the server send comes after the reply.
						await writing.WaitAsync();
						try
						{
							string reply = Game.Handle(conn, line, out string summary);
							Log(port, summary);
							await Write(reply);
						}
						finally { writing.Release(); }
					}
					pending.SetLength(0);
					pending.Write(bytes, start, bytes.Length - start);
				}
			}
		}
		catch (IOException) { }
		catch (SocketException) { }
		conn.Send = null;
	}

	static readonly object logLock = new object();

	static void Log(int port, string text)
	{
		lock (logLock)
		{
			Console.WriteLine(port + " " + text);
			Console.Out.Flush();
		}
	}
}
