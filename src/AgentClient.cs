/*
 * Holds one AsyncSocketClient at a time and passes connect, send and callback calls through to it.
 * Connect closes any previous client and builds a new one aimed at the static host and port.
 * Handlers added with setCallBack belong only to that client, so they must be added again after
 * each Connect. The Send overloads catch any exception and only log it, so a failed send is never
 * reported to the caller.
 */
using UnityEngine;
using System;

public class AgentClient : MonoBehaviour
{
	private IAsyncSocketClient client_;
    /// <summary>
    /// Static, so every instance shares it; Connect reads _Host and _Port each time it runs, so a
    /// change takes effect on the next Connect.
    /// </summary>
    public static string _Host = "203.0.113.10";
	public static int _Port = 57101;
    
    readonly public static string HOST_INTNAL_213 = "172.20.20.213";
    readonly public static string HOST_INTNAL_4 = "172.20.20.4";
    readonly public static string HOST_IDC = "203.0.113.20";

    readonly public static int PORT_INTNAL_213 = 17111;
    readonly public static int PORT_INTNAL_4 = 17111;
    readonly public static int PORT_IDC = 17101;

	/// <summary>
	/// Receive buffer size in bytes given to each new client: 4096.
	/// </summary>
	private int defaultBufferSize_ = 1024 * 4;

    public string getErrMessage(int seq, byte minor)
    {
        string key;
        // Codes 100 and 101 are looked up as they are; other codes put the minor value in front as
        // decimal text, so minor 2 with seq 5 gives key 25, and minor 12 with seq 3 gives 123.
        if(seq == 100 || seq == 101){
            key = seq.ToString();
        }else{
            key = minor.ToString() + seq;
        }

        return UError.SOCKET_AGENT_ERROR[Convert.ToInt32(key)];
    }    

    void Start()
    {
    }

	public void Connect()
	{
		// Closes the old client first, which raises its OnClose, and drops it together with its
		// handlers.
		Disconnect();

        client_ = new AsyncSocketClient(defaultBufferSize_);
		client_.Connect(_Host, _Port);
	}

    public void setCallBack(AsyncSocketReceiveEventHandler receivecallback, 
            AsyncSocketConnectEventHandler connectcallback,
            AsyncSocketErrorEventHandler errorcallback,
            AsyncSocketSendEventHandler sendcallback,
            AsyncSocketCloseEventHandler closecallback)
    {
        // Needs a prior Connect, since client_ is used here without a null check; null arguments
        // are skipped.
        if(receivecallback != null){
           client_.OnReceive += receivecallback;
        }
        if(connectcallback != null){
           client_.OnConnect += connectcallback;
        }
        if(errorcallback != null){
           client_.OnError += errorcallback;
        }
        if(sendcallback != null){
           client_.OnSend += sendcallback;
        }
        if(closecallback != null){
           client_.OnClose += closecallback;
        }
    }

    public void clearCallBack( 
            AsyncSocketReceiveEventHandler receivecallback , 
            AsyncSocketConnectEventHandler connectcallback , 
            AsyncSocketErrorEventHandler errorcallback , 
            AsyncSocketSendEventHandler sendcallback , 
            AsyncSocketCloseEventHandler closecallback )
    {
        if(client_ != null)
        {
            if(receivecallback != null){
               client_.OnReceive -= receivecallback;
            }
            if(connectcallback != null){
               client_.OnConnect -= connectcallback;
            }
            if(errorcallback != null){
               client_.OnError -= errorcallback;
            }
            if(sendcallback != null){
               client_.OnSend -= sendcallback;
            }
            if(closecallback != null){
               client_.OnClose -= closecallback;
            }
        }
    }

	public void Disconnect()
	{
		if (client_ != null) {
			client_.Close();
			client_ = null;
        }
	}

	public void Send(byte[] packet)
	{
        // Before Connect or after Disconnect client_ is null, and the resulting exception is
        // caught and logged like any other send failure.
        try
        {
		    client_.Send(packet);
        }
        catch(Exception ee)
        {
            UDebug.Log(string.Format("Send Error 1 : StackTrace: {0}", ee.StackTrace));
            UDebug.Log(string.Format("Send Error 1 : Message: {0}", ee.Message));
        }
	}

	public void Send(byte[] packet, int size)
	{
        try
        {
		    client_.Send(packet, size);
        }
        catch(Exception ee)
        {
            UDebug.Log(string.Format("Send Error 2 : StackTrace: {0}", ee.StackTrace));
            UDebug.Log(string.Format("Send Error 2 : Message: {0}", ee.Message));
        }
	}

	public void Send(Packet packet)
	{
        try
        {
            // SetSize runs before ToArray and Size are read, so the length sent is the one it
            // sets.
            packet.SetSize();
            client_.Send(packet.ToArray(), packet.Size);
        }
        catch(Exception ee)
        {
            UDebug.Log(string.Format("Send Error 3 : StackTrace: {0}", ee.StackTrace));
            UDebug.Log(string.Format("Send Error 3 : Message: {0}", ee.Message));
        }
	}

    void Update()
    {
    }

}
