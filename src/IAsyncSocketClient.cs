/*
 * Declares the callback types and the contract for an asynchronous socket client. The client
 * connects to a host and port, sends whole or partial byte arrays, and closes. It reports connect,
 * receive, send, close and error through events.
 */
using System;
using System.Net.Sockets;

public delegate void AsyncSocketAcceptEventHandler(IAsyncSocketClient client);
public delegate void AsyncSocketCloseEventHandler(IAsyncSocketClient client);
public delegate void AsyncSocketConnectEventHandler(IAsyncSocketClient client);
/// <summary>
/// Error handlers get only the exception. The accept, close and connect handlers get the client
/// instead.
/// </summary>
public delegate void AsyncSocketErrorEventHandler(Exception exception);
public delegate void AsyncSocketReceiveEventHandler(int recvSize, byte[] recvBuffer);
public delegate void AsyncSocketSendEventHandler(int sendSize);

public interface IAsyncSocketClient
{
	bool IsConnected {get;}

	// {{ encapsulates clientSocket
	Socket ClientSocket { get;  }
	int ClientID { get;  }
	// }}
	void Connect(string hostIpAddress, int port);
	void Send(byte[] sendByte);
	void Send(byte[] sendByte, int sendSize);
	void Close();

	// AsyncSocket Event
	event AsyncSocketConnectEventHandler OnConnect;
	event AsyncSocketReceiveEventHandler OnReceive;
	event AsyncSocketSendEventHandler OnSend;
	event AsyncSocketCloseEventHandler OnClose;
	event AsyncSocketErrorEventHandler OnError;
}
