// Console host of the game-server stand-in: runs until SIGTERM or Ctrl+C.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main()
        {
            var settings = ServerSettings.FromEnvironment();
            var stop = new ManualResetEvent(false);
            Action<PosixSignalContext> onSignal = context =>
            {
                context.Cancel = true;
                stop.Set();
            };
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
            using (var server = new Server(settings))
            {
                server.Start();
                Console.WriteLine("GameServer listening on http://127.0.0.1:{0}/ and tcp 127.0.0.1:{1}, serving {2}", settings.HttpPort, settings.TcpPort, settings.Root);

                stop.WaitOne();
                Console.WriteLine("GameServer stopping");
            }
        }
    }
}
