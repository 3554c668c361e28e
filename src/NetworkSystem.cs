/*
 * Keeps one TCP link to a game server and bridges it to callbacks in the Lua networkSystem table.
 * Socket completions run off the main thread. They only set flags or append bytes to a shared
 * buffer under a lock. Update runs on the main thread: it detects reply timeouts and drops, starts
 * the reconnect coroutine, and splits the buffered bytes into length-prefixed messages for
 * processMsg. Connect and send block the caller on AutoResetEvents until they complete. The last
 * message that needs a response is kept, so it can be resent after a reconnect, and a register
 * message follows each successful connect.
 */
using LuaInterface;
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using System.Text;

public class NetworkSystem : Singleton<NetworkSystem> 
{
    /// <summary>
    /// Seconds of failed reconnect attempts, counted from when reconnecting began, after which the
    /// game restarts.
    /// </summary>
    private const int TIMEOUT_SECONDS = 120;
    /// <summary>
    /// Longest pause in seconds; resuming after a longer pause restarts the game.
    /// </summary>
    private const int PAUSE_TIMEOUT_SECONDS = 300;

    /// <summary>
    /// Both receive buffers start with this size. One incoming chunk can fill the temporary buffer
    /// completely, and the shared buffer grows when a chunk does not fit behind the buffered bytes.
    /// </summary>
    private const int _receiveBufferSize = NetworkDef.BUF_SIZE;

    public int SelectedServerId { get; set; }
    public bool Connected { get; private set; }
    public bool Disconnected { get; private set; }

    /// <summary>
    /// False while a message sent with needResponse awaits a reply.
    /// </summary>
    private bool _responsed = true;
    private DateTime _lastPauseTime = new DateTime();
    private DateTime _lastSendTime = new DateTime();

    /// <summary>
    /// Type of the pending request; any incoming message with this type counts as its reply.
    /// </summary>
    private ushort _lastSendType = 0;

    private Socket _socket;
    private string _ip;
    private int _port;

    private SocketAsyncEventArgs _connectEvent;
    private SocketAsyncEventArgs _sendEvent;
    private SocketAsyncEventArgs _receiveEvent;

    private AutoResetEvent _connectDone;
    private AutoResetEvent _sendDone;

    private byte[] _receiveBuffer;
    private byte[] _receiveTmpBuffer;
    /// <summary>
    /// Full bytes of the last needResponse message, resent after a reconnect if its send failed or
    /// no reply came.
    /// </summary>
    private byte[] _lastSendMessage;
    private bool _sendFailed;

    /// <summary>
    /// Count of valid bytes at the start of _receiveBuffer, guarded by _receiveLock.
    /// </summary>
    private int _receiveBufferUsedSize = 0;

    /// <summary>
    /// Guards the receive buffer and its used size between the socket thread and Update.
    /// </summary>
    private object _receiveLock;

    private LuaFunction _processMsgFunc;
    private LuaFunction _onDisConnectFunc;
    private LuaFunction _onReConnectedFunc;
    private LuaFunction _onReConnectFailedFunc;

    /// <summary>
    /// Needs Game.Instance.luaState to already hold a networkSystem table with the four callbacks,
    /// and asserts each one.
    /// </summary>
    public NetworkSystem()
    {
        Connected = false;

        _connectEvent = new SocketAsyncEventArgs();
        _connectEvent.Completed += new EventHandler<SocketAsyncEventArgs>(_SocketConnectCompleted);

        _sendEvent = new SocketAsyncEventArgs();
        _sendEvent.Completed += new EventHandler<SocketAsyncEventArgs>(_SocketSendCompleted);

        _receiveEvent = new SocketAsyncEventArgs();
        _receiveEvent.Completed += new EventHandler<SocketAsyncEventArgs>(_SocketReceiveCompleted);

        _connectDone = new AutoResetEvent(false);
        _sendDone = new AutoResetEvent(false);
        _receiveBuffer = new byte[_receiveBufferSize];
        _receiveTmpBuffer = new byte[_receiveBufferSize];
        _receiveLock = new object();

        LuaTable networkSystemTable = Game.Instance.luaState["networkSystem"] as LuaTable;
        DebugEx.Assert(networkSystemTable != null);
        _processMsgFunc = networkSystemTable["processMsg"] as LuaFunction;
        DebugEx.Assert(_processMsgFunc != null);
        _onDisConnectFunc = networkSystemTable["onDisConnect"] as LuaFunction;
        DebugEx.Assert(_onDisConnectFunc != null);
        _onReConnectedFunc = networkSystemTable["onReConnected"] as LuaFunction;
        DebugEx.Assert(_onReConnectedFunc != null);
        _onReConnectFailedFunc = networkSystemTable["onReConnectFailed"] as LuaFunction;
        DebugEx.Assert(_onReConnectFailedFunc != null);
    }


    public void Start()
    {
    }

    /// <summary>
    /// Runs on the main thread. The socket callbacks only set flags, and the Lua callbacks and
    /// message dispatch happen here. A failed first connect sets Disconnected, which starts the
    /// reconnect here too.
    /// </summary>
    public void Update()
    {
        // Does nothing before the first connect has either succeeded or failed.
        if (!Connected && !Disconnected)
        {
            return;
        }

        TimeSpan span = DateTime.Now - _lastSendTime;

        // A reply overdue by more than RESPONSE_EXPIRE_SECONDS is treated like a drop. Resetting
        // _lastSendTime stops the check from firing again on the next frame.
        if (!_responsed && span.TotalSeconds > NetworkDef.RESPONSE_EXPIRE_SECONDS)
        {
            _lastSendTime = DateTime.Now;
            Disconnected = true;
        }

        if (Disconnected)
        {
            _onDisConnectFunc.Call(new object[] { });
            Game.Instance.StartCoroutine(TryReConnect());
            Disconnected = false;
        }

        // Runs even on the frame a drop is found, so bytes already buffered are still delivered.
        _ProcessReceiveBuffer();
    }

    public IEnumerator TryReConnect()
    {
        // The restart timeout is measured from here, the start of reconnecting.
        _lastPauseTime = DateTime.Now;

        int triedTimes = 0;
        Connected = false;
        while (!Connected)
        {
            ++triedTimes;
            yield return Game.Instance.StartCoroutine(ReConnect());
            // A failed attempt sets Disconnected. Clearing it here keeps Update from starting a
            // second reconnect loop alongside this one.
            Disconnected = false;

            if (Connected)
                break;

            yield return new WaitForSeconds(NetworkDef.RECONNECT_INTERVAL_SECONDS);

            TimeSpan span = DateTime.Now - _lastPauseTime;
            // After TIMEOUT_SECONDS of failed attempts the game restarts; the loop itself only
            // exits once Connected is true.
            if (span.TotalSeconds > TIMEOUT_SECONDS)
            {
                Game.RestartGame();
            }
        }

        if (Connected)
        {
            // Resends the pending request if its send failed or its reply never came. It is marked
            // unanswered again so the reply timeout also covers the resend.
            if (_lastSendMessage != null && (_sendFailed || !_responsed))
            {
                _lastSendTime = DateTime.Now;
                _responsed = false;
                _Send(_lastSendMessage, _lastSendMessage.Length);
                _sendFailed = false;
            }
            _onReConnectedFunc.Call(new object[] { });
        }
        else
        {
            _onReConnectFailedFunc.Call(new object[] { });
        }
    }

    /// <summary>
    /// Coroutine that starts the connect, yields one frame at a time until Connected is true, then
    /// sends the register message.
    /// </summary>
    public IEnumerator ConnectToHost(string ip, int port)
    {
        _ConnectToHost(ip, port);

        // wait connection done
        while (!Connected)
        {
            yield return null;
        }

        Register();
    }

    /// <summary>
    /// Blocks the calling thread until the connect completes, then posts the first receive. On
    /// failure it returns false and sets Disconnected, which Update turns into a reconnect loop.
    /// </summary>
    bool _ConnectToHost(string ip, int port)
    {
        _ip = ip;
        _port = port;
        // Only IPv4 stream sockets are created, and IPAddress.Parse throws on text that is not an
        // address.
        IPAddress address = IPAddress.Parse(ip);
        IPEndPoint endPoint = new IPEndPoint(address, port);
        _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        // Bytes of the link before this one, such as a message cut off by the drop, are dropped.
        lock (_receiveLock)
        {
            _receiveBufferUsedSize = 0;
        }
        _connectEvent.RemoteEndPoint = endPoint;
        _connectEvent.UserToken = _socket;

        bool pending = _socket.ConnectAsync(_connectEvent);
        if (pending)
        {
            _connectDone.WaitOne();
        }
        else
        {
            // A synchronous ConnectAsync does not raise Completed, so the handler is called
            // directly. The signal it set is then reset so it cannot satisfy a later wait.
            _SocketConnectCompleted(null, _connectEvent);
            _connectDone.Reset();
        }

        if (!Connected)
        {
            DebugEx.LogWarning("Failed to connect to " + ip + ":" + port);
            Disconnected = true;
            return false;
        }

        _Receive();
        return true;
    }

    public bool DisconnectFromHost()
    {
        if (_socket != null)
        {
            _socket.Close();
        }
        return true;
    }

    /// <summary>
    /// Replaces the three event args and both wait handles before closing the old socket, then
    /// reconnects to the saved endpoint and registers on success. _SocketReceiveCompleted ignores
    /// any receive args except the current ones.
    /// </summary>
    public IEnumerator ReConnect()
    {
        // Waits half a second before each attempt.
        yield return new WaitForSeconds(0.5f);
        Connected = false;
        _connectEvent = new SocketAsyncEventArgs();
        _connectEvent.Completed += new EventHandler<SocketAsyncEventArgs>(_SocketConnectCompleted);

        _sendEvent = new SocketAsyncEventArgs();
        _sendEvent.Completed += new EventHandler<SocketAsyncEventArgs>(_SocketSendCompleted);

        _receiveEvent = new SocketAsyncEventArgs();
        _receiveEvent.Completed += new EventHandler<SocketAsyncEventArgs>(_SocketReceiveCompleted);

        _connectDone = new AutoResetEvent(false);
        _sendDone = new AutoResetEvent(false);

        DisconnectFromHost();

        if(_ConnectToHost(_ip, _port))
        {
            Register();
        }
    }

    public void Register()
    {
        MessageHeader registerMessage = new MessageHeader();
        // The register message is a bare header of type 1100 addressed to the selected server,
        // with sequence and checksum left at their defaults.
        registerMessage.length = NetworkDef.HDR_SIZE;
        registerMessage.type = 1100;
        registerMessage.dstID = (uint)SelectedServerId;
        byte[] bytes = _ConstructHeaderBytes(registerMessage);
        _Send(bytes, bytes.Length);
    }

    public void Send(int protocolType, byte[] data, bool needResponse)
    {
        // Messages sent while not connected are dropped without notice.
        if (!Connected)
            return;

        int messageLength = NetworkDef.HDR_SIZE + data.Length;
        MessageHeader header = new MessageHeader();
        // The length covers header plus payload and is cast to ushort, so the total must stay at
        // most 65535 bytes.
        header.length = (ushort)messageLength;
        header.type = (ushort)protocolType;
        header.dstID = (uint)SelectedServerId;
        header.sequence = 12345;
        // The checksum covers only the payload, seeded with the session key.
        header.checksum = _CalcChecksum(data);
        byte[] headerbytes = _ConstructHeaderBytes(header);

        byte[] array = new byte[messageLength];
        headerbytes.CopyTo(array, 0);
        data.CopyTo(array, NetworkDef.HDR_SIZE);

        if (needResponse)
        {
            // Only one pending request is tracked, so a newer needResponse send replaces the older
            // one.
            _lastSendMessage = new byte[messageLength];
            _lastSendType = header.type;
            array.CopyTo(_lastSendMessage, 0);
            _lastSendTime = DateTime.Now;
            _responsed = false;
        }

        _Send(array, array.Length);
    }

    /// <summary>
    /// For example, a pause of 400 seconds followed by a resume exceeds PAUSE_TIMEOUT_SECONDS and
    /// restarts the game.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            _lastPauseTime = DateTime.Now;
        }
        else
        {
            TimeSpan span = DateTime.Now - _lastPauseTime;
            if (span.TotalSeconds > PAUSE_TIMEOUT_SECONDS)
            {
                Game.RestartGame();
            }
        }
    }

    private void _SocketConnectCompleted(object sender, SocketAsyncEventArgs e)
    {
        // Runs on a socket thread or inline. Setting _connectDone in both outcomes wakes the
        // waiting _ConnectToHost.
        if (e.SocketError == SocketError.Success)
        {
            Connected = true;
            _connectDone.Set();
        }
        else
        {
            DisconnectFromHost();
            Disconnected = true;
            _connectDone.Set();
        }
    }

    private void _SocketSendCompleted(object sender, SocketAsyncEventArgs e)
    {
        if (e.SocketError == SocketError.Success)
        {
            _sendDone.Set();
        }
        else
        {
            DebugEx.LogWarning("send error: = " + e.SocketError);
            // Signals before closing so the sender blocked in _Send wakes up.
            _sendDone.Set();
            DisconnectFromHost();
            Disconnected = true;
            _sendFailed = true;
        }
    }

    private void _SocketReceiveCompleted(object sender, SocketAsyncEventArgs e)
    {
        // A receive left on the old socket's args after a reconnect no longer touches the link.
        if (e != _receiveEvent)
            return;
        if (e.SocketError == SocketError.Success)
        {
            // Zero bytes means the peer closed the connection. No further receive is posted in
            // that case, and the link counts as lost.
            if (e.BytesTransferred == 0)
            {
                DebugEx.LogDebug("receive 0 byte, disconnect!");
                Disconnected = true;
            }
            else
            {
                // Copies the chunk out before the next receive reuses the temporary buffer.
                _CopyToReceiveBuffer(e.Buffer, e.BytesTransferred);
                _Receive();
            }
        }
        else
        {
            DisconnectFromHost();
            Disconnected = true;
            DebugEx.LogWarning("receive error = " + e.SocketError);
        }
    }

    /// <summary>
    /// Called on the socket thread to append received bytes for Update to parse.
    /// </summary>
    private void _CopyToReceiveBuffer(byte[] buffer, int size)
    {
        lock (_receiveLock)
        {
            // If the chunk would overflow the buffer, the buffer grows to hold it behind the bytes
            // already buffered.
            if (_receiveBufferUsedSize + size > _receiveBuffer.Length)
            {
                Array.Resize(ref _receiveBuffer, _receiveBufferUsedSize + size);
            }

            Array.Copy(buffer, 0, _receiveBuffer, _receiveBufferUsedSize, size);
            _receiveBufferUsedSize += size;
        }
    }

    /// <summary>
    /// Each message starts with a ushort giving its total length. Example: 50 bytes buffered hold a
    /// 30-byte message and 20 bytes of a second message whose length says 30. The first is
    /// dispatched and the offset becomes 30. The second is incomplete, so its 20 bytes move to the
    /// front and the used size becomes 20.
    /// </summary>
    private void _ProcessReceiveBuffer()
    {
        lock (_receiveLock)
        {
            int offset = 0;
            while (offset < _receiveBufferUsedSize)
            {
                int remaining = _receiveBufferUsedSize - offset;
                // The length is read only when the whole length field is present; 0 stands for a
                // partial length field.
                ushort length = remaining >= NetworkDef.HDR_LENGTH_SIZE ? BitConverter.ToUInt16(_receiveBuffer, offset) : (ushort)0;
                // A length smaller than a header cannot advance parsing, so the buffered bytes are
                // discarded and the link is dropped.
                if (remaining >= NetworkDef.HDR_LENGTH_SIZE && length < NetworkDef.HDR_SIZE)
                {
                    DebugEx.LogWarning("Invalid message length: " + length);
                    _receiveBufferUsedSize = 0;
                    DisconnectFromHost();
                    Disconnected = true;
                    return;
                }
                // A partial message is moved to the front of the buffer to wait for more bytes.
                if (remaining < NetworkDef.HDR_LENGTH_SIZE || remaining < length)
                {
                    Array.Copy(_receiveBuffer, offset, _receiveBuffer, 0, _receiveBufferUsedSize - offset);
                    _receiveBufferUsedSize = _receiveBufferUsedSize - offset;
                    return;
                }

                MessageHeader header = _ConstructHeader(_receiveBuffer, offset);

                if (header.type == _lastSendType)
                {
                    _responsed = true;
                }

                // Lua gets the whole buffer plus the payload's offset and length rather than a
                // copy. The call runs while the lock is held.
                _processMsgFunc.Call(new object[] { header.type, _receiveBuffer, offset + NetworkDef.HDR_SIZE, header.length - NetworkDef.HDR_SIZE });

                offset += length;
            }

            // Every buffered byte was consumed.
            _receiveBufferUsedSize = 0;
        }
    }

    /// <summary>
    /// Each receive reuses the temporary buffer, so only one receive is outstanding at a time. A
    /// synchronous completion is handled inline, and that handler posts the next receive.
    /// </summary>
    private void _Receive()
    {
        _receiveEvent.SetBuffer(_receiveTmpBuffer, 0, _receiveBufferSize);

        bool pending = _socket.ReceiveAsync(_receiveEvent);
        if (!pending)
        {
            _SocketReceiveCompleted(null, _receiveEvent);
        }
    }

    /// <summary>
    /// Blocks until a pending send completes. A synchronous completion calls the handler directly
    /// and resets the signal it set.
    /// </summary>
    private void _Send(byte[] message, int length)
    {
        _sendEvent.SetBuffer(message, 0, length);

        bool pending = _socket.SendAsync(_sendEvent);
        if (!pending)
        {
            _SocketSendCompleted(null, _sendEvent);
            _sendDone.Reset();
        }
        else
        {
            _sendDone.WaitOne();
        }
    }

    private byte[] _ConstructHeaderBytes(MessageHeader header)
    {
        // The buffer holds two ushorts and four uints, 20 bytes, and each field goes to its
        // NetworkDef offset.
        byte[] bytes = new byte[sizeof(ushort) + sizeof(ushort) + sizeof(uint) + sizeof(uint) + sizeof(uint) + sizeof(uint)];
        BitConverter.GetBytes(header.length).CopyTo(bytes, NetworkDef.HDR_LENGTH_OFFSET);
        BitConverter.GetBytes(header.type).CopyTo(bytes, NetworkDef.HDR_TYPE_OFFSET);
        BitConverter.GetBytes(header.srcID).CopyTo(bytes, NetworkDef.HDR_SRC_ID_OFFSET);
        BitConverter.GetBytes(header.dstID).CopyTo(bytes, NetworkDef.HDR_DST_ID_OFFSET);
        BitConverter.GetBytes(header.sequence).CopyTo(bytes, NetworkDef.HDR_SEQUENCE_OFFSET);
        BitConverter.GetBytes(header.checksum).CopyTo(bytes, NetworkDef.HDR_CHECKSUM_OFFSET);
        return bytes;
    }

    private MessageHeader _ConstructHeader(byte[] buffer, int offset)
    {
        MessageHeader header = new MessageHeader();
        header.length = BitConverter.ToUInt16(buffer, offset + NetworkDef.HDR_LENGTH_OFFSET);
        header.type = BitConverter.ToUInt16(buffer, offset + NetworkDef.HDR_TYPE_OFFSET);
        header.srcID = BitConverter.ToUInt32(buffer, offset + NetworkDef.HDR_SRC_ID_OFFSET);
        header.dstID = BitConverter.ToUInt32(buffer, offset + NetworkDef.HDR_DST_ID_OFFSET);
        header.sequence = BitConverter.ToUInt32(buffer, offset + NetworkDef.HDR_SEQUENCE_OFFSET);
        header.checksum = BitConverter.ToUInt32(buffer, offset + NetworkDef.HDR_CHECKSUM_OFFSET);
        return header;
    }

    /// <summary>
    /// A polynomial hash with base 131 over the session key bytes and then the payload, wrapping in
    /// uint arithmetic. Key "a" (97) with payload {1} gives 97*131+1 = 12708.
    /// </summary>
    private uint _CalcChecksum(byte[] data)
    {
        uint multiplier = 131;
        uint hash = 0;
        byte[] sessionKeyBytes = Encoding.ASCII.GetBytes(L2U.SessionKey);
        
        foreach (byte value in sessionKeyBytes)
        {
            hash = hash * multiplier + value;
        }

        foreach (byte value in data)
        {
            hash = hash * multiplier + value;
        }

        // Clearing bit 31 keeps the result within the non-negative int range.
        return hash & 0x7FFFFFFF;
    }
}
