/*
 * Matchmakes two players over Photon and relays their race state. TryConnect goes to the name
 * server, and OnStateChanged then either asks for the region list or reuses the cached region; the
 * GetRegions response picks a region through PingController, and TryConnectToRegionMaster reports
 * the outcome through Connected. A successful lobby join stores the user's ids on the local player
 * and starts rating-windowed random joins, which widen after each miss until this client creates a
 * room instead. OnEvent turns room joins and the custom event codes into GameplayController calls,
 * and the Send methods raise those codes.
 */
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;
using System;

public class PhotonBaseClient : LoadBalancingClient
{
    #region Properties
    /// <summary>
    /// PropKeyHash and PropKeyDistance are set on the room at creation and read back by the joining
    /// player; PropKeyUserId and PropKeyPlayfabId are set on the local player after the lobby join.
    /// </summary>
    public const string PropKeyHash = "hsh";
    public const string PropKeyUserId = "uid";
    public const string PropKeyPlayfabId = "pid";

    public const string PropKeyScore = "scr";
    public const string PropKeyStar = "str";
    public const string PropKeyObstacle = "obs";

    public const string PropKeyPosZ = "pos";
    public const string PropKeySpd = "spd";
    public const string PropKeyGameTime = "gtm";
    public const string PropKeySwipe = "swp";
    public const string PropKeyTime = "tmp";
    public const string PropKeyDistance = "dsc";

    /// <summary>
    /// Custom codes raised through OpRaiseEvent and dispatched in OnEvent, so both peers must agree
    /// on these values; Echo and Ping form one round trip.
    /// </summary>
    public const byte EventCodeInfo = 1;
    public const byte EventCodeReady = 2;
    public const byte EventCodeDead = 3;
    public const byte EventCodeStop = 4;
    public const byte EventCodePing = 5;
    public const byte EventCodeEcho = 6;
    public const byte EventCodeFinish = 7;

    /// <summary>
    /// Set by any CreateGame response and cleared by Reset; decides which side raises GameCreated
    /// and which side copies the room's hash and distance.
    /// </summary>
    public bool isCreator;

    public event EventHandler<OpponentFoundEventArgs> OpponentFound;
    public event EventHandler<ConnectStatusEventArgs> Connected;
    public event EventHandler GameNotFound;
    public event EventHandler GameCreated;
    public int distance = 150;

    public virtual bool IsConnected { get { return base.IsConnected; } }
    public bool isOpponentConnected;
    /// <summary>
    /// Half the round trip of the last Echo/Ping exchange, in seconds of Time.time.
    /// </summary>
    public float pingTime;
    /// <summary>
    /// Region picked by PingController; Reset does not clear it, so later connects on the same
    /// instance skip the region lookup.
    /// </summary>
    private string _bestServerRegion;
    /// <summary>
    /// Random-join attempt counter starting at 1; it scales the rating window in JoinRoom and
    /// limits tries before CreateRoom.
    /// </summary>
    private int _attemptNumber = 1;
    #endregion

    #region Methods
    public PhotonBaseClient() : base(ConnectionProtocol.Udp)
    {
    }

    protected virtual void Reset()
    {
        isCreator = false;
        isOpponentConnected = false;
        pingTime = 0;
        _attemptNumber = 1;
    }

    public virtual void TryConnect()
    {
        Reset();

        // Each call adds this handler and TryDisconnect removes one, so calls should be paired.
        OnStateChangeAction += OnStateChanged;

        // The connect continues asynchronously in OnStateChanged; only an immediate refusal is
        // reported here as a failed Connected.
        if (!ConnectToNameServer())
        {
            TryDisconnect();
            OnConnected(new ConnectStatusEventArgs(false));
        }
    }

    private void TryConnectToRegionMaster()
    {
        // A missing region and a refused connect both disconnect and report failure; success is
        // reported as soon as ConnectToRegionMaster returns true, before the master server
        // answers.
        if (_bestServerRegion == null || !ConnectToRegionMaster(_bestServerRegion))
        {
            TryDisconnect();
            OnConnected(new ConnectStatusEventArgs(false));
            return;
        }
        OnConnected(new ConnectStatusEventArgs(true));
    }

    public virtual void TryDisconnect()
    {
        OnStateChangeAction -= OnStateChanged;

        Disconnect();
    }

    public virtual void OnConnected(ConnectStatusEventArgs e)
    {
        if (Connected != null)
        {
            Connected(this, e);
        }

    }

    public virtual void OnOpponentFound(OpponentFoundEventArgs e)
    {
        if (OpponentFound != null)
        {
            OpponentFound(this, e);
        }
    }

    public virtual void OnGameNotFound(EventArgs e)
    {
        if (GameNotFound != null)
        {
            GameNotFound(this, e);
        }
    }

    public virtual void OnGameCreated(EventArgs e)
    {
        if (GameCreated != null)
        {
            GameCreated(this, e);
        }
    }

    public override void OnEvent(EventData photonEvent)
    {
        // Base handling runs first so CurrentRoom and its players reflect this event before the
        // checks below.
        base.OnEvent(photonEvent);

        // Events without custom content get an empty table, so every ContainsKey check below
        // simply fails.
        Hashtable content = new Hashtable();
        if (photonEvent.Parameters.ContainsKey(ParameterCode.CustomEventContent))
        {
            content = photonEvent.Parameters[ParameterCode.CustomEventContent] as Hashtable;
        }

        float eventTime = Time.time;
        if (content.ContainsKey(PropKeyTime))
        {
            eventTime = (float)content[PropKeyTime];
        }

        switch (photonEvent.Code)
        {

            case EventCode.AppStats:

                break;

            case EventCode.GameList:

                break;
            case EventCode.PropertiesChanged:

                break;


            case EventCode.Leave:
                {
                    GameplayController.Instance.OnHeroesOpponentDisconnected();
                    break;
                }
            case EventCode.Join:
                {
                    if (CurrentRoom != null)
                    {
                        // CreateGame's response sets isCreator before this Join event arrives, so
                        // only the room owner raises GameCreated, on its own join.
                        if (isCreator && CurrentRoom.PlayerCount == 1)
                        {
                            OnGameCreated(EventArgs.Empty);
                        }

                        // Once both players are in, the joiner adopts the creator's level hash and
                        // finish distance so both race the same track.
                        if (CurrentRoom.PlayerCount == 2)
                        {

                            if (!isCreator)
                            {
                                //gets from current room
                                Game.Instance.objects.hash = CurrentRoom.CustomProperties[PropKeyHash].ToString();
                                int finishDistance = Consts.PhotonFinishMinScore;
                                int.TryParse(CurrentRoom.CustomProperties[PropKeyDistance].ToString(), out finishDistance);
                                GameplayController.Instance.finishScore = finishDistance;
                            }
                            // Only the first non-local player is handled; without both id
                            // properties it is logged and OpponentFound is not raised.
                            foreach (var item in base.CurrentRoom.Players)
                            {
                                if (!item.Value.IsLocal)
                                {
                                    if (item.Value.CustomProperties.ContainsKey(PropKeyPlayfabId) && item.Value.CustomProperties.ContainsKey(PropKeyUserId))
                                    {
                                        isOpponentConnected = true;
                                        OnOpponentFound(new OpponentFoundEventArgs(item.Value.CustomProperties[PropKeyUserId].ToString(), item.Value.CustomProperties[PropKeyPlayfabId].ToString()));

                                        //send echo
                                        Hashtable echo = new Hashtable();
                                        echo.Add(PropKeyTime, Time.time);
                                        OpRaiseEvent(EventCodeEcho, echo, true, RaiseEventOptions.Default);

                                        // block other players
                                        base.CurrentRoom.IsOpen = false;
                                    }
                                    else
                                    {
                                        Debug.LogWarning("Not Found user id key!");
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    break;
                }
            case EventCodeInfo:

                // All three floats must be present; partial packages are dropped.
                if (content.ContainsKey(PropKeyPosZ) && content.ContainsKey(PropKeyGameTime) && content.ContainsKey(PropKeySpd))
                {
                    GameplayController.Instance.ProcessEventInfoPackage(new EventInfoPackage((float)content[PropKeyGameTime], (float)content[PropKeySpd], (float)content[PropKeyPosZ]));
                }
                break;
            case EventCodeReady:
                GameplayController.Instance.OnHeroesOpponentReady();
                break;

            case EventCodeStop:
                // Clearing this flag lets the Join handler mark a new opponent later.
                isOpponentConnected = false;
                GameplayController.Instance.OnHeroesOpponentGameStop();
                break;
            case EventCodePing:

                if (content.ContainsKey(PropKeyTime))
                {
                    // Example: an echo stamped 10.0 s comes back at 10.3 s, so pingTime = 0.3 / 2
                    // = 0.15 s.
                    pingTime = (Time.time - (float)content[PropKeyTime]) / 2f;
                }
                break;

            case EventCodeEcho:
                // The received content goes back unchanged, so the original sender computes
                // pingTime from its own timestamp.
                OpRaiseEvent(EventCodePing, content, true, RaiseEventOptions.Default);
                break;

            case EventCodeFinish:
                if (content.ContainsKey(PropKeyGameTime))
                {
                    GameplayController.Instance.OnHeroesOpponentFinished((float)content[PropKeyGameTime]);
                }
                break;

        }
    }

    public override void OnOperationResponse(OperationResponse operationResponse)
    {
        base.OnOperationResponse(operationResponse);

        switch (operationResponse.OperationCode)
        {
            case OperationCode.Authenticate:
                {
                    if (operationResponse.ReturnCode == 0)
                    {
                    }
                }
                break;
            case OperationCode.JoinLobby:
                {
                    if (operationResponse.ReturnCode == 0)
                    {
                        // Ids are set on the local player before joining so the peer's Join
                        // handler can find them.
                        Hashtable data = new Hashtable();
                        data.Add(PropKeyUserId, SocialController.Instance.user.userID);
                        data.Add(PropKeyPlayfabId, SocialController.Instance.user.playFabID);
                        LocalPlayer.SetCustomProperties(data);
                        JoinRoom();
                    }
                    else if (operationResponse.ReturnCode == ErrorCode.ServerFull)
                    {
                        Debug.LogWarning("ServerFull");
                        // Server capacity errors end matchmaking through GameNotFound; other
                        // failure codes are not handled here.
                        OnGameNotFound(EventArgs.Empty);
                    }
                    else if (operationResponse.ReturnCode == ErrorCode.MaxCcuReached)
                    {
                        Debug.LogWarning("MaxCcuReached");
                        OnGameNotFound(EventArgs.Empty);
                    }
                }
                break;

            case OperationCode.Leave:
                {
                    if (operationResponse.ReturnCode == 0)
                    {

                    }

                }
                break;

            case OperationCode.CreateGame:
                {
                    // Set regardless of ReturnCode, and before the room's Join event is processed.
                    isCreator = true;
                }
                break;

            case OperationCode.JoinRandomGame:
                {
                    if (operationResponse.ReturnCode == ErrorCode.NoRandomMatchFound)
                    {
                        // Each miss widens the next rating window; once attempts exceed
                        // PhotonTryJoinRoomCount, this client hosts a room for others to find.
                        _attemptNumber++;

                        if (_attemptNumber > Consts.PhotonTryJoinRoomCount)
                        {
                            CreateRoom();
                        }
                        else
                        {
                            JoinRoom();
                        }
                    }
                    else if (operationResponse.ReturnCode == ErrorCode.ServerFull)
                    {
                        Debug.LogWarning("ServerFull");
                        OnGameNotFound(EventArgs.Empty);
                    }
                    else if (operationResponse.ReturnCode == ErrorCode.MaxCcuReached)
                    {
                        Debug.LogWarning("MaxCcuReached");
                        OnGameNotFound(EventArgs.Empty);
                    }
                }
                break;
            case OperationCode.GetRegions:
                {
                    if (operationResponse.ReturnCode == 0)
                    {
                        if (_bestServerRegion == null)
                        {
                            // The region is picked asynchronously, and the callback caches it and
                            // continues to the region master. With a region already cached nothing
                            // happens here, because OnStateChanged connects directly.
                            PingController.Instance.GetBestRegion(AvailableRegionsServers, AvailableRegions, (string region) =>
                            {
                                _bestServerRegion = region;
                                TryConnectToRegionMaster();
                            });
                            return;
                        }
                    }
                    else
                    {
                        // A failed region query reports a failed connect without disconnecting.
                        OnConnected(new ConnectStatusEventArgs(false));
                    }
                }
                break;
        }
    }

    protected int GenerateDistance()
    {
        int level = (SocialController.Instance.user.rating - 1) / 1000; // rating 5000 -> level 4 -> distance = 150 + 4*50 = 350
        // C# integer division truncates toward zero, so ratings 0 through 1000 all give level 0
        // and the minimum distance.
        return Consts.PhotonFinishMinScore + (level * Consts.PhotonFinishScoreStep);
    }

    private void CreateRoom()
    {

        // The creator sets the finish distance from its own rating and publishes it in the room
        // properties for the joiner.
        GameplayController.Instance.finishScore = GenerateDistance();

        Hashtable roomParams = new Hashtable();
        string hash = Game.Instance.objects.hash;
        roomParams.Add(PropKeyHash, hash);
        roomParams.Add(PropKeyDistance, GameplayController.Instance.finishScore);
        // C0 holds the creator's rating and is exposed to the SQL lobby, so JoinRoom's filter can
        // match on it.
        roomParams.Add("C0", SocialController.Instance.user.rating);

        // EmptyRoomTtl 0 lets the server drop the room as soon as it is empty.
        RoomOptions roomOptions = new RoomOptions
        {
            IsOpen = true,
            IsVisible = true,
            EmptyRoomTtl = 0,
            MaxPlayers = Consts.PhotonMaxPlayersInRoom,
            CustomRoomProperties = roomParams,
            CustomRoomPropertiesForLobby = new string[] { "C0" }
        };
        TypedLobby typedLobby = new TypedLobby(Consts.PhotonLobbyName, LobbyType.SqlLobby);

        OpCreateRoom(null, roomOptions, typedLobby);
    }

    private void JoinRoom()
    {
        // Attempt n accepts rooms whose C0 lies within rating ± n × PlayFabShearRating, clamped to
        // the allowed rating range.
        int delta = Consts.PlayFabShearRating * _attemptNumber;
        TypedLobby typedLobby = new TypedLobby(Consts.PhotonLobbyName, LobbyType.SqlLobby);

        int rating = SocialController.Instance.user.rating;
        int min = Mathf.Max(Consts.PlayFabMinRating, rating - delta);
        int max = Mathf.Min(Consts.PlayFabMaxRating, rating + delta);
        string sqlLobbyFilter = "C0 >= " + min + " AND C0 <= " + max;

        OpJoinRandomRoom(null, Consts.PhotonMaxPlayersInRoom, MatchmakingMode.FirstInFirstOut, typedLobby, sqlLobbyFilter);
    }

    public virtual void SendEventReadyToStart()
    {
        Hashtable content = new Hashtable();
        // The receiver acts on the event code alone and ignores this content.
        content.Add("1", "1");
        OpRaiseEvent(EventCodeReady, content, true, RaiseEventOptions.Default);
    }

    public virtual void SendEventStopGame()
    {
        Hashtable content = new Hashtable();
        content.Add("1", "1");
        OpRaiseEvent(EventCodeStop, content, true, RaiseEventOptions.Default);
    }

    public virtual void SendEventSynchronize(float speed, float z, float gameTime)
    {

        Hashtable content = new Hashtable();
        content.Add(PropKeyGameTime, gameTime);
        content.Add(PropKeySpd, speed);
        content.Add(PropKeyPosZ, z);
        // Position updates go out unreliably, unlike the other events, which are raised reliably.
        OpRaiseEvent(EventCodeInfo, content, false, RaiseEventOptions.Default);
    }

    public virtual void SendEventHeroesIsFinished(float gameTime)
    {
        Hashtable content = new Hashtable();
        content.Add(PropKeyGameTime, gameTime);
        OpRaiseEvent(EventCodeFinish, content, true, RaiseEventOptions.Default);
    }

    public override void OnStatusChanged(StatusCode statusCode)
    {
        base.OnStatusChanged(statusCode);
        // This status code is handled as losing the opponent.
        if ((int)statusCode == 1030)
        {
            GameplayController.Instance.OnHeroesOpponentDisconnected();
        }
    }

    public virtual void Service()
    {
        base.Service();
    }
    private void OnStateChanged(ClientState state)
    {
        if (state == ClientState.ConnectedToNameServer)
        {
            // With no cached region, the GetRegions response continues the flow; with one cached,
            // it connects straight to the region master.
            if (_bestServerRegion == null)
            {
                OpGetRegions();
            }
            else
            {
                TryConnectToRegionMaster();
            }
        }
    }
    #endregion

}
