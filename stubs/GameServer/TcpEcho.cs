// Stand-in for the TCP game server: answers each framed message (ushort length at 0 counting the
// 20-byte header, type at 2, little-endian) with a message of the same type and payload.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    internal class TcpEcho : IDisposable
    {
        private const int HEADER_SIZE = 20;

        private readonly TcpListener _listener;
        private readonly List<TcpClient> _clients = new List<TcpClient>();

        public TcpEcho(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            _listener.Start();
            var thread = new Thread(_Accept);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
            lock (_clients)
            {
                foreach (var client in _clients)
                {
                    client.Close();
                }
                _clients.Clear();
            }
        }

        private void _Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;  // stopped
                }

                lock (_clients)
                {
                    _clients.Add(client);
                }
                var thread = new Thread(() => _Echo(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private void _Echo(TcpClient client)
        {
            Console.WriteLine("TCP connected {0}", client.Client.RemoteEndPoint);
            try
            {
                var stream = client.GetStream();
                var lengthBytes = new byte[2];
                while (true)
                {
                    stream.ReadExactly(lengthBytes, 0, 2);
                    int length = BinaryPrimitives.ReadUInt16LittleEndian(lengthBytes);
                    // A length that cannot hold a header means the stream is out of sync.
                    if (length < HEADER_SIZE)
                    {
                        Console.WriteLine("TCP bad length {0}, closing", length);
                        break;
                    }

                    var message = new byte[length];
                    lengthBytes.CopyTo(message, 0);
                    stream.ReadExactly(message, 2, length - 2);
                    stream.Write(message, 0, length);
                    Console.WriteLine("TCP message type {0}, {1} bytes of payload -> echoed", BinaryPrimitives.ReadUInt16LittleEndian(message.AsSpan(2)), length - HEADER_SIZE);
                }
            }
            catch (Exception)
            {
                // closed by the peer or by Dispose
            }
            Console.WriteLine("TCP disconnected");
            lock (_clients)
            {
                _clients.Remove(client);
            }
            client.Close();
        }
    }
}
