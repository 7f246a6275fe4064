/*
 * Talks to a server over TCP in newline-separated messages, either as plain ASCII or, when a key
 * is given, AES-encrypted and Base64-encoded. Each sent CommandProcessor is kept in a pending
 * list. A reply is routed by its cmd name to the first matching processor, which is then dropped.
 * Receiving runs as a loop of callbacks, each of which re-arms the next read. Sending on a dropped
 * connection starts an asynchronous reconnect that stores the payload and sends it once connected;
 * further sends are ignored until the attempt ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class TcpConnect
{
	public delegate bool GetCommand(string str);

	private const int BUFFER_SIZE = 40960;

	private Socket _clientSocket;

	private List<CommandProcessor> _commands = new List<CommandProcessor>();

	private byte[] _recieveBuffer = new byte[BUFFER_SIZE];

	private byte[] _concatBuffer = new byte[BUFFER_SIZE];

	private byte[] _cryptKey;

	private string _initializationVector;

	private RijndaelManaged _aes;

	private string _ip;

	private int _port;

	private bool _socketLocked;

	private int _startPos;

	private bool _skipLine;

	private string _partLine = string.Empty;

	private byte[] _unsent;

	public bool IsConnected => _clientSocket.Connected;

	/// <summary>
	/// An empty key selects plain ASCII mode. With a key, AES-256 needs 32 key bytes and a 16-byte
	/// IV after UTF-8 encoding.
	/// </summary>
	public TcpConnect(string cryptKey = "", string initVector = "")
	{
		_cryptKey = Encoding.UTF8.GetBytes(cryptKey);
		_initializationVector = initVector;
		CreateAes();
	}

	private void CreateAes()
	{
		if (_cryptKey.Length > 0)
		{
			_aes = new RijndaelManaged();
			_aes.BlockSize = 128;
			_aes.KeySize = 256;
			_aes.Mode = CipherMode.CBC;
			_aes.Padding = PaddingMode.PKCS7;
			_aes.Key = _cryptKey;
			_aes.IV = Encoding.UTF8.GetBytes(_initializationVector);
		}
	}

	public void Connect(string ip, int port)
	{
		_socketLocked = false;
		_ip = ip;
		_port = port;
		_clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		try
		{
			_clientSocket.Connect(new IPEndPoint(IPAddress.Parse(ip), port));
		}
		catch (SocketException ex)
		{
			Debug.Log("###### connect exeption : ip : " + ip + " port : " + port + " message : " + ex.Message);
			return;
		}
		// This is reached only on success. A failed connect returns above without starting a
		// receive loop, and the next SendCommand then takes the reconnect path.
		_clientSocket.SendTimeout = 1000;
		_clientSocket.ReceiveTimeout = 1000;
		_clientSocket.ReceiveBufferSize = _recieveBuffer.Length;
		_clientSocket.BeginReceive(_recieveBuffer, 0, _recieveBuffer.Length, SocketFlags.None, ReceiveCallback, null);
	}

	private void ReceiveCallback(IAsyncResult iar)
	{
		int received = _clientSocket.EndReceive(iar);
		if (received <= 0)
		{
			return;
		}
		int offset = 0;
		// Encrypted mode resynchronises when a line was being skipped or when the next chunk would
		// overflow the 40960-byte line buffer. Buffered bytes are dropped, and everything up to
		// the first newline is thrown away as the tail of a lost line. For example, 40000 buffered
		// bytes plus a 1000-byte read give 41000, which takes this path.
		if (_cryptKey.Length > 0 && (_skipLine || _startPos + received > _concatBuffer.Length))
		{
			_startPos = 0;
			int lineEnd = Array.IndexOf(_recieveBuffer, (byte)'\n', 0, received);
			_skipLine = lineEnd < 0;
			if (!_skipLine)
			{
				offset = lineEnd + 1;
				received -= offset;
			}
			if (_skipLine || received == 0)
			{
				_clientSocket.BeginReceive(_recieveBuffer, 0, _recieveBuffer.Length, SocketFlags.None, ReceiveCallback, null);
				return;
			}
		}
		byte[] data = new byte[_startPos + received];
		string message = string.Empty;
		if (_cryptKey.Length > 0)
		{
			Buffer.BlockCopy(_recieveBuffer, offset, _concatBuffer, _startPos, received);
			_startPos += received;
			// Lines are decoded only once the buffer ends on a newline, so every line in it is
			// complete; otherwise the bytes wait for the next read.
			if (_concatBuffer[_startPos - 1] == '\n')
			{
				Buffer.BlockCopy(_concatBuffer, 0, data, 0, _startPos);
				int lineStart = 0;
				for (int i = 0; i < data.Length; i++)
				{
					if (data[i] == '\n')
					{
						int lineLength = i - lineStart;
						byte[] line = new byte[lineLength];
						Buffer.BlockCopy(data, lineStart, line, 0, lineLength);
						message = DecryptCommand(line);
						ProcessCommands(message);
						lineStart = i + 1;
					}
				}
				_startPos = 0;
			}
		}
		else
		{
			Buffer.BlockCopy(_recieveBuffer, 0, data, 0, received);
			message = _partLine + Encoding.ASCII.GetString(data);
			// Replies are handled a line at a time; a line's start waits for its end in a later read.
			int end = message.LastIndexOf('\n') + 1;
			// For example, a read of a, newline, b gives end 2: it handles a now and keeps b.
			_partLine = message.Substring(end);
			foreach (string line in message.Substring(0, end).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
				ProcessCommands(line);
		}
		_clientSocket.BeginReceive(_recieveBuffer, 0, _recieveBuffer.Length, SocketFlags.None, ReceiveCallback, null);
	}

	public void SendCommand(CommandProcessor command)
	{
		// While a reconnect is running, commands are neither queued nor sent.
		if (!_socketLocked)
		{
			_commands.Add(command);
			string json = command.CreateCommand(command);
			byte[] bytes = (_cryptKey.Length <= 0) ? Encoding.ASCII.GetBytes(json) : EncryptCommand(json);
			SocketAsyncEventArgs socketAsyncEventArgs = new SocketAsyncEventArgs();
			if (_clientSocket.Connected)
			{
				socketAsyncEventArgs.SetBuffer(bytes, 0, bytes.Length);
				_clientSocket.SendAsync(socketAsyncEventArgs);
			}
			else
			{
				// Only one payload is held; it is sent from ConnectCallback once the new socket
				// connects.
				_unsent = bytes;
				ReconnectSocket();
			}
		}
	}

	/// <summary>
	/// Adds a processor without sending, so it waits for a message the server sends on its own.
	/// Like every processor, it is removed after its first match.
	/// </summary>
	public void RegisterCommand(CommandProcessor command)
	{
		_commands.Add(command);
	}

	private void ReconnectSocket()
	{
		_socketLocked = true;
		_clientSocket.Close();
		_clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		try
		{
			_clientSocket.BeginConnect(IPAddress.Parse(_ip), _port, ConnectCallback, _clientSocket);
		}
		catch (SocketException ex)
		{
			Debug.Log("###### connect exception : ip : " + _ip + " port : " + _port + " message : " + ex.Message);
			_socketLocked = false;
		}
	}

	private void ConnectCallback(IAsyncResult ar)
	{
		try
		{
			if (ar.AsyncState is Socket socket)
			{
				socket.EndConnect(ar);
			}
			if (_clientSocket.Connected)
			{
				_clientSocket.SendTimeout = 500;
				_clientSocket.ReceiveTimeout = 500;
				_clientSocket.BeginReceive(_recieveBuffer, 0, _recieveBuffer.Length, SocketFlags.None, ReceiveCallback, null);
				if (_unsent != null)
					_clientSocket.Send(_unsent);
				_unsent = null;
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("###### Socket connect exception : " + ex.Message);
		}
		// Cleared whether the connect succeeded or threw, so later sends are accepted again.
		_socketLocked = false;
	}

	private void ProcessCommands(string strMessage)
	{
		string commandName = GetCommandName(strMessage);
		// Replies with no matching pending processor are ignored; a processor handles one reply
		// and is then removed.
		CommandProcessor commandProcessor = _commands.FirstOrDefault(item => item.CommandName == commandName);
		if (commandProcessor != null)
		{
			commandProcessor.ProcessCommand(strMessage);
			_commands.Remove(commandProcessor);
		}
	}

	private string GetCommandName(string jsonMessage)
	{
		string name = string.Empty;
		// Skipping 6 characters passes cmd, its closing quote, the colon and the opening quote, so
		// {"cmd":"login"} yields login, read up to the next quote.
		int start = jsonMessage.IndexOf("cmd", StringComparison.Ordinal) + 6;
		for (int i = start; i < jsonMessage.Length; i++)
		{
			if (jsonMessage[i] == '"')
			{
				break;
			}
			name += jsonMessage[i];
		}
		return name;
	}

	private byte[] ValidatedEncryptCommand(string jsonCommand)
	{
		ICryptoTransform encryptor = _aes.CreateEncryptor();
		byte[] bytes = Encoding.UTF8.GetBytes(jsonCommand);
		byte[] encrypted = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
		// Base64 text never contains a newline, so the trailing newline can frame the message for
		// the receiver.
		return Encoding.UTF8.GetBytes(Convert.ToBase64String(encrypted) + '\n');
	}

	private byte[] EncryptCommand(string jsonCommand)
	{
		if (_aes != null)
		{
			return ValidatedEncryptCommand(jsonCommand);
		}
		CreateAes();
		return ValidatedEncryptCommand(jsonCommand);
	}

	private string ValidatedDecryptCommand(byte[] encryptedBytes)
	{
		byte[] encrypted = Convert.FromBase64String(Encoding.UTF8.GetString(encryptedBytes));
		ICryptoTransform decryptor = _aes.CreateDecryptor();
		byte[] bytes = decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length);
		return Encoding.UTF8.GetString(bytes);
	}

	private string DecryptCommand(byte[] encryptedBytes)
	{
		if (_aes != null)
		{
			return ValidatedDecryptCommand(encryptedBytes);
		}
		CreateAes();
		return ValidatedDecryptCommand(encryptedBytes);
	}

	public void CloseSocket()
	{
		if (_clientSocket != null)
		{
			_clientSocket.Shutdown(SocketShutdown.Both);
			_clientSocket.Close();
		}
	}
}
