// Stand-in for Photon PUN, Realtime and Chat and their ExitGames client library: the game's
// server is not run. A PhotonView records each RPC it sends, as what the server would pass on,
// and Receive delivers an RPC that arrives from another player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : System.Collections.Hashtable { }

    public enum ConnectionProtocol { Udp, Tcp, WebSocket, WebSocketSecure }

    public enum DebugLevel { Off, Error, Warning, Info, All }
}

namespace Photon.Realtime
{
    using ExitGames.Client.Photon;

    public class AppSettings
    {
        public string AppIdChat;
        public string AppVersion;
        public string FixedRegion;
        public DebugLevel NetworkLogging = DebugLevel.Error;
        public ConnectionProtocol Protocol = ConnectionProtocol.Udp;
        public bool EnableProtocolFallback = true;
        public string Server;
        public int Port;
        public string ProxyServer;

        public bool IsBestRegion => string.IsNullOrEmpty(FixedRegion);
        public bool IsDefaultNameServer => string.IsNullOrEmpty(Server);
    }
}

namespace Photon.Chat
{
    using ExitGames.Client.Photon;

    public class ChatAppSettings
    {
        public string AppIdChat;
        public string AppVersion;
        public string FixedRegion;
        public DebugLevel NetworkLogging;
        public ConnectionProtocol Protocol;
        public bool EnableProtocolFallback;
        public string Server;
        public ushort Port;
        public string ProxyServer;
    }
}

namespace Photon.Pun
{
    using Photon.Realtime;

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    public enum RpcTarget { All, Others, MasterClient }

    public class ServerSettings
    {
        public AppSettings AppSettings = new AppSettings();
    }

    public static class PhotonNetwork
    {
        public static ServerSettings PhotonServerSettings = new ServerSettings();
    }

    public class PhotonView : MonoBehaviour
    {
        /// <summary>Stand-in only: the RPCs this view sent, in order.</summary>
        public readonly List<(string methodName, RpcTarget target, object[] parameters)> Sent = new List<(string, RpcTarget, object[])>();

        /// <summary>True unless the host makes this view another player's.</summary>
        public bool IsMine { get; set; } = true;

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            Sent.Add((methodName, target, parameters));
        }

        /// <summary>
        /// Stand-in only: an RPC from another player arrives. The [PunRPC] method of that name on
        /// this object runs, each argument converted to its parameter's type.
        /// </summary>
        public void Receive(string methodName, params object[] parameters)
        {
            foreach (Component c in gameObject.components)
            {
                MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == methodName && x.IsDefined(typeof(PunRPC)));
                if (m == null) continue;
                ParameterInfo[] p = m.GetParameters();
                m.Invoke(c, p.Select((x, i) => Convert.ChangeType(parameters[i], x.ParameterType, CultureInfo.InvariantCulture)).ToArray());
                return;
            }
            throw new MissingMethodException(methodName);
        }
    }
}
