// Settings of the game-server stand-in: ports, versions it announces, and the folder of served files.
using System;
using System.IO;

namespace GameServer
{
    public class ServerSettings
    {
        public int HttpPort = 18080;
        public int TcpPort = 18081;
        public string Version = "1.0.0";
        public string ForceReinstallVersion = "1.0.0";
        public string ResVersion = "1";
        public string Root = Path.Combine(AppContext.BaseDirectory, "www");

        public static ServerSettings FromEnvironment()
        {
            var settings = new ServerSettings();
            settings.HttpPort = int.Parse(_Get("GAMESERVER_HTTP_PORT", settings.HttpPort.ToString()));
            settings.TcpPort = int.Parse(_Get("GAMESERVER_TCP_PORT", settings.TcpPort.ToString()));
            settings.Version = _Get("GAMESERVER_VERSION", settings.Version);
            settings.ForceReinstallVersion = _Get("GAMESERVER_FORCE_REINSTALL_VERSION", settings.ForceReinstallVersion);
            settings.ResVersion = _Get("GAMESERVER_RES_VERSION", settings.ResVersion);
            return settings;
        }

        private static string _Get(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}
