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

	private byte[] _recieveBuffer = new byte[40960];

	private byte[] _concatBuffer = new byte[40960];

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
		_clientSocket.SendTimeout = 1000;
		_clientSocket.ReceiveTimeout = 1000;
		_clientSocket.ReceiveBufferSize = _recieveBuffer.Length;
		_clientSocket.BeginReceive(_recieveBuffer, 0, _recieveBuffer.Length, SocketFlags.None, ReceiveCallback, null);
	}

	private void ReceiveCallback(IAsyncResult iar)
	{
		int num = _clientSocket.EndReceive(iar);
		if (num <= 0)
		{
			return;
		}
		int offset = 0;
		if (_cryptKey.Length > 0 && (_skipLine || _startPos + num > _concatBuffer.Length))
		{
			_startPos = 0;
			int lineEnd = Array.IndexOf(_recieveBuffer, (byte)10, 0, num);
			_skipLine = lineEnd < 0;
			if (!_skipLine)
			{
				offset = lineEnd + 1;
				num -= offset;
			}
			if (_skipLine || num == 0)
			{
				_clientSocket.BeginReceive(_recieveBuffer, 0, _recieveBuffer.Length, SocketFlags.None, ReceiveCallback, null);
				return;
			}
		}
		byte[] array = new byte[_startPos + num];
		string str = string.Empty;
		if (_cryptKey.Length > 0)
		{
			Buffer.BlockCopy(_recieveBuffer, offset, _concatBuffer, _startPos, num);
			_startPos += num;
			byte b = _concatBuffer[_startPos - 1];
			if (b == 10)
			{
				Buffer.BlockCopy(_concatBuffer, 0, array, 0, _startPos);
				int num2 = 0;
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i] == 10)
					{
						int num3 = i - num2;
						byte[] array2 = new byte[num3];
						Buffer.BlockCopy(array, num2, array2, 0, num3);
						str = DecryptCommand(array2);
						ProcessCommands(str);
						num2 = i + 1;
					}
				}
				_startPos = 0;
			}
		}
		else
		{
			Buffer.BlockCopy(_recieveBuffer, 0, array, 0, num);
			str = _partLine + Encoding.ASCII.GetString(array);
			// Replies are handled a line at a time; a line's start waits for its end in a later read.
			int end = str.LastIndexOf('\n') + 1;
			_partLine = str.Substring(end);
			foreach (string line in str.Substring(0, end).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
				ProcessCommands(line);
		}
		_clientSocket.BeginReceive(_recieveBuffer, 0, _recieveBuffer.Length, SocketFlags.None, ReceiveCallback, null);
	}

	public void SendCommand(CommandProcessor command)
	{
		if (!_socketLocked)
		{
			_commands.Add(command);
			string command2 = command.CreateCommand(command);
			byte[] array = (_cryptKey.Length <= 0) ? Encoding.ASCII.GetBytes(command2) : EncryptCommand(command2);
			SocketAsyncEventArgs socketAsyncEventArgs = new SocketAsyncEventArgs();
			if (_clientSocket.Connected)
			{
				socketAsyncEventArgs.SetBuffer(array, 0, array.Length);
				_clientSocket.SendAsync(socketAsyncEventArgs);
			}
			else
			{
				_unsent = array;
				ReconnectSocket();
			}
		}
	}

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
			if (ar.AsyncState is Socket)
			{
				((Socket)ar.AsyncState).EndConnect(ar);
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
		_socketLocked = false;
	}

	private void ProcessCommands(string strMessage)
	{
		string commandName = GetCommandName(strMessage);
		CommandProcessor commandProcessor = _commands.FirstOrDefault((CommandProcessor item) => item.CommandName == commandName);
		if (commandProcessor != null)
		{
			commandProcessor.ProcessCommand(strMessage);
			_commands.Remove(commandProcessor);
		}
	}

	private string GetCommandName(string jsonMessage)
	{
		string text = string.Empty;
		int num = jsonMessage.IndexOf("cmd", StringComparison.Ordinal) + 6;
		for (int i = num; i < jsonMessage.Length; i++)
		{
			if (jsonMessage[i] == '"')
			{
				break;
			}
			text += jsonMessage[i];
		}
		return text;
	}

	private byte[] ValidatedEncryptCommand(string jsonCommand)
	{
		ICryptoTransform cryptoTransform = _aes.CreateEncryptor();
		byte[] bytes = Encoding.UTF8.GetBytes(jsonCommand);
		byte[] inArray = cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length);
		string text = Convert.ToBase64String(inArray);
		text += '\n';
		return Encoding.UTF8.GetBytes(text);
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
		string s = Encoding.UTF8.GetString(encryptedBytes);
		byte[] inputBuffer = Convert.FromBase64String(s);
		ICryptoTransform cryptoTransform = _aes.CreateDecryptor();
		byte[] bytes = cryptoTransform.TransformFinalBlock(inputBuffer, 0, inputBuffer.Length);
		string @string = Encoding.UTF8.GetString(bytes);
		return @string;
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
