// Stand-in for the realtime server's load-balancing client (ExitGames.Client.Photon.LoadBalancing): no server is reachable, so connecting answers false.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class LoadBalancingClient
    {
        private ClientState _state = ClientState.Uninitialized;

        public string AppId;
        public string AppVersion;
        public string NickName;
        public AuthenticationValues AuthValues;
        public Action<ClientState> OnStateChangeAction;

        public LoadBalancingClient(ConnectionProtocol protocol)
        {
            // The protocol argument is ignored, while the Photon client builds its peer with it.
            LocalPlayer = new Player(-1, true);
        }

        /// <summary>Raises OnStateChangeAction when it changes.</summary>
        public ClientState State
        {
            get { return _state; }
            protected set
            {
                if (_state == value) return;
                _state = value;
                if (OnStateChangeAction != null) OnStateChangeAction(value);
            }
        }

        public bool IsConnected
        {
            get { return State != ClientState.Uninitialized && State != ClientState.Disconnected; }
        }

        public Room CurrentRoom { get; protected set; }
        public Player LocalPlayer { get; protected set; }
        public string[] AvailableRegions { get; protected set; }
        public string[] AvailableRegionsServers { get; protected set; }

        /// <summary>No realtime server is reachable here.</summary>
        public bool ConnectToNameServer() { return false; }

        public bool ConnectToRegionMaster(string region) { return false; }

        public void Disconnect()
        {
            CurrentRoom = null;
            // Sets Disconnected at once and clears CurrentRoom, whereas the Photon client goes
            // through Disconnecting and reaches Disconnected only when the server answers.
            State = ClientState.Disconnected;
        }

        /// <summary>
        /// Does nothing, while the Photon client dispatches incoming messages here, which runs its
        /// callbacks, and sends queued ones.
        /// </summary>
        public void Service() { }

        public virtual void OnEvent(EventData photonEvent) { }
        public virtual void OnOperationResponse(OperationResponse operationResponse) { }
        public virtual void OnStatusChanged(StatusCode statusCode) { }

        public virtual bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions)
        {
            // Sends nothing and only reports whether State counts as connected, where the Photon
            // client reports whether the operation could be queued.
            return IsConnected;
        }

        public virtual bool OpCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            return IsConnected;
        }

        public virtual bool OpJoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
        {
            return IsConnected;
        }

        public virtual bool OpGetRegions()
        {
            return IsConnected;
        }
    }

    public class Room
    {
        public Hashtable CustomProperties = new Hashtable();
        public Dictionary<int, Player> Players = new Dictionary<int, Player>();
        public bool IsOpen = true;
        public byte MaxPlayers;

        public int PlayerCount { get { return Players.Count; } }
    }

    public class Player
    {
        public int ID;
        public bool IsLocal;
        public Hashtable CustomProperties = new Hashtable();

        public Player(int id, bool isLocal)
        {
            ID = id;
            IsLocal = isLocal;
        }

        /// <summary>Merges the given properties into CustomProperties.</summary>
        public void SetCustomProperties(Hashtable properties)
        {
            // Keeps keys with null values and sends nothing, whereas the Photon client drops
            // null-valued keys and sends the change to the room.
            foreach (var pair in properties) CustomProperties[pair.Key] = pair.Value;
        }
    }

    public enum ClientState
    {
        Uninitialized,
        ConnectedToNameServer,
        Disconnected,
    }

    /// <summary>The server's own event codes (kept apart from the game's 1..7).</summary>
    public static class EventCode
    {
        public const byte AppStats = 200;
        public const byte GameList = 201;
        public const byte PropertiesChanged = 202;
        public const byte Leave = 203;
        public const byte Join = 204;
    }

    public static class ParameterCode
    {
        public const byte CustomEventContent = 200;
    }

    public static class OperationCode
    {
        public const byte Authenticate = 200;
        public const byte JoinLobby = 201;
        public const byte Leave = 202;
        public const byte CreateGame = 203;
        public const byte JoinRandomGame = 204;
        public const byte GetRegions = 205;
    }

    public static class ErrorCode
    {
        public const short ServerFull = 101;
        public const short MaxCcuReached = 102;
        public const short NoRandomMatchFound = 103;
    }

    public enum CustomAuthenticationType
    {
        Custom,
        None,
    }

    public class AuthenticationValues
    {
        public string UserId;
        public CustomAuthenticationType AuthType = CustomAuthenticationType.None;
        public Dictionary<string, string> AuthParameters = new Dictionary<string, string>();

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }

        public void AddAuthParameter(string key, string value)
        {
            AuthParameters[key] = value;
        }
    }

    public class RaiseEventOptions
    {
        public static readonly RaiseEventOptions Default = new RaiseEventOptions();
    }

    public class RoomOptions
    {
        public bool IsOpen = true;
        public bool IsVisible = true;
        public int EmptyRoomTtl;
        public byte MaxPlayers;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
    }

    public enum LobbyType
    {
        SqlLobby,
    }

    public class TypedLobby
    {
        public string Name;
        public LobbyType Type;

        public TypedLobby(string name, LobbyType type)
        {
            Name = name;
            Type = type;
        }
    }

    public enum MatchmakingMode
    {
        FirstInFirstOut,
    }
}
