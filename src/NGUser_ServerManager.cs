/*
 * Declares scene, receiver group, server connection and network status enums; PACKET_64 aliases
 * Int64.
 */
using System;
using UnityEngine;
using PACKET_64 = System.Int64;

public enum Scene
{
    Begin,
    Tutorial,
    Lobby,
    InGame,
    Count,
}

public enum ReceiverGroup : byte
{
    Others = 0,
    All = 1,
    MasterClient = 2,
}

public enum ServerConnection
{
    MasterServer,
    GameServer,
    NameServer,
}

public enum NetStatus
{
    /// <summary>
    /// Starts at 1, so ReachableWiFi is 2 and ReachableLocal is 3.
    /// </summary>
    NotReachable = 1,
    ReachableWiFi,
    ReachableLocal,
}
