/*
 * Wraps an IPv4 TCP socket in the Begin/End asynchronous pattern and reports every outcome through
 * five events. Connect resolves the host and connects to the first address returned. On success it
 * raises OnConnect and starts a receive loop, in which each completed read raises OnReceive and
 * then issues the next read. Sends run independently and raise OnSend with the byte count. Errors
 * passed to ErrorOcured raise OnError and then Close, which shuts the socket down and raises
 * OnClose. The Begin/End callbacks can run on worker threads rather than the caller's.
 */
using System;
using System.Net;
using System.Net.Sockets;

public class AsyncSocketClient : IAsyncSocketClient
{
    public event AsyncSocketConnectEventHandler OnConnect = null;
    public event AsyncSocketReceiveEventHandler OnReceive = null;
    public event AsyncSocketSendEventHandler    OnSend = null;
    public event AsyncSocketCloseEventHandler   OnClose = null;
    public event AsyncSocketErrorEventHandler   OnError = null;

    public Socket ClientSocket
    {
        get;
        set;
    }

    public int ClientID
    {
        get;
        set;
    }

    public bool IsConnected
    {
        // Needs ClientSocket to be set, either by Connect or by the constructor that wraps a
        // socket.
        get { return ClientSocket.Connected; }
    }

    /// <summary>
    /// True for the outbound constructor and false when wrapping an existing socket; Close checks
    /// it.
    /// </summary>
    public bool ClientMode
    {
        get;
        set;
    }

    /// <summary>
    /// One buffer is reused for every read: OnReceive handlers get this same array, and only its
    /// first receiveSize bytes come from the current read.
    /// </summary>
    private byte[] recvBuffer_;
    private int recvBufferSize_;

    public AsyncSocketClient( int recvBufferSize )
    {
        recvBufferSize_ = recvBufferSize;
        recvBuffer_ = new byte[recvBufferSize];

        ClientMode = true;
    }

    /// <summary>
    /// Wraps a socket that already exists; no read is started here, so Receive must be called to
    /// begin reading.
    /// </summary>
    public AsyncSocketClient( Socket socket , int recvBufferSize )
        : this( recvBufferSize )
    {
        ClientSocket = socket;

        ClientMode = false;
    }

    public void Connect( string hostIpAddress , int port )
    {
        // An IP literal resolves to itself; for a host name only the first returned address is
        // tried.
        IPAddress[] IpAry = Dns.GetHostAddresses( hostIpAddress );

        IPEndPoint remoteEndPoint = new IPEndPoint( IpAry[0] , port );

        ClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        try{
            ClientSocket.BeginConnect( remoteEndPoint , 
                       new AsyncCallback( OnConnectCallback ) , 
                       ClientSocket );
        }catch(SocketException ce)
        {
            //NonBlocking mode return value is 10035
            if( ce.SocketErrorCode != SocketError.IOPending ||
                    ce.SocketErrorCode != SocketError.WouldBlock )
            {
            ErrorOcured( ce );
            return;

            }

        }
    }

    protected virtual void OnConnectCallback( IAsyncResult ar )
    {
        if ( ar == null )
        {
            return;
        }

        // The socket comes back as the async state because BeginConnect passed it as its last
        // argument.
        Socket socket = ( Socket )ar.AsyncState;

        try
        {
            socket.EndConnect( ar );
        }
        catch ( SocketException se )
        {
            ErrorOcured( se );
            Connected( this );
            return;
        }
        ClientSocket = socket;

        // OnConnect handlers run before the first read is issued.
        Connected( this );

        Receive();
    }

    internal virtual void Receive()
    {
        try
        {
            ClientSocket.BeginReceive( recvBuffer_, 0, recvBufferSize_, SocketFlags.None, new AsyncCallback( OnReceiveCallBack ), null );
        }
        catch ( SocketException se )
        {
            //NonBlocking mode return value is 10035
            if(se.SocketErrorCode != SocketError.IOPending || 
                    se.SocketErrorCode != SocketError.WouldBlock)
            {
                ErrorOcured( se );
                return;
            }
        }
        catch ( Exception e )
        {
            ErrorOcured( e );
        }
    }

    protected virtual void OnReceiveCallBack( IAsyncResult ar )
    {
        // A read that completes after the socket has been disconnected is dropped here, without
        // EndReceive.
        if ( ClientSocket.Connected == false ) return;

        int receiveSize = 0;

        try
        {
            receiveSize = ClientSocket.EndReceive( ar );
        }
        catch ( SocketException se )
        {
            ErrorOcured( se );
            return;
        }

        // Zero bytes means the peer closed its side, which is reported as a HostDown error;
        // ErrorOcured already calls Close, so in client mode the Close below returns early.
        if ( receiveSize <= 0 )
        {
            ErrorOcured( new SocketException((int)SocketError.HostDown ));
            Close();
            return;
        }

        // Handlers run before the next BeginReceive, so the buffer is not refilled while they read
        // it.
        DataReceived( receiveSize, recvBuffer_ );

        //pending receiving data
        Receive();
    }

    public virtual void Send( byte [] sendByte )
    {
        // Sends the whole array.
        Send( sendByte, sendByte.Length );
    }

    public virtual void Send( byte [] sendByte, int sendSize )
    {
        try
        {
            // OnSend later reports the count that EndSend returns for this call.
            ClientSocket.BeginSend( sendByte, 0, sendSize, System.Net.Sockets.SocketFlags.None,
                                    new AsyncCallback( OnSendCallBack ), ClientSocket );
        }
        catch ( SocketException se )
        {
            //NonBlocking mode return value is 10035
            if(se.SocketErrorCode != SocketError.IOPending || 
                    se.SocketErrorCode != SocketError.WouldBlock)
            {
            ErrorOcured( se );
            return;
            }
        }
    }

    protected virtual void OnSendCallBack( IAsyncResult ar )
    {
        if( ClientSocket.Connected == false ) return;
        if ( ar == null )
        {
            return;
        }

        Socket socket = ( Socket )ar.AsyncState;

        int sendSize = -1;

        try
        {
            sendSize = socket.EndSend( ar );
        }
        catch ( SocketException se )
        {
            ErrorOcured( se );
            return;
        }

        Sent( sendSize );
    }

    // The receive callback closes too when a shutdown ends its read; one close at a time, so the
    // second finds the socket disconnected and OnClose is raised once.
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Close()
    {
        if ( ClientSocket == null ) return;

        // A wrapped, non-client socket skips this check and is shut down even when Connected reads
        // false.
        if( ClientMode && ClientSocket.Connected == false ) return;
        ClientSocket.Shutdown( SocketShutdown.Both );
        ClientSocket.Disconnect( false );

        Closed();
    }

    protected virtual void Connected( IAsyncSocketClient client )
    {
        if ( OnConnect != null )
        {
            OnConnect( client );
        }
    }

    /// <summary>
    /// Every error report is followed by Close, so OnError handlers run before OnClose.
    /// </summary>
    protected virtual void ErrorOcured( Exception exception )
    {
        if ( OnError != null )
        {
            OnError( exception );
        }
        Close();
    }

    protected virtual void DataReceived( int receiveSize, byte [] receiveByte )
    {
        if ( OnReceive != null )
        {
            OnReceive( receiveSize, receiveByte );
        }
    }

    protected virtual void Sent( int sendSize )
    {
        if ( OnSend != null )
        {
            OnSend( sendSize );
        }
    }

    protected virtual void Closed()
    {
        if ( OnClose != null )
        {
            OnClose( this );
        }
    }
}
