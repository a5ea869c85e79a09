using System;
using System.Diagnostics;
using Assets.Scripts.Cores.Networks;
using Assets.Scripts.GameNetwork.Data;
using Assets.Scripts.Net;
using GameServer;
using Xunit;

public class NetworkTests : IDisposable
{
    private readonly LobbyServer _server = new LobbyServer { MatchWait = TimeSpan.Zero };

    public NetworkTests()
    {
        _server.Start();
    }

    public void Dispose()
    {
        _server.Dispose();
    }

    private static Packet Receive(TCP tcp, ushort commandId)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < 5000)
        {
            Packet packet;
            if (tcp.RecvPacket(out packet) && packet.CommandID == commandId)
                return packet;
            System.Threading.Thread.Sleep(5);
        }
        throw new TimeoutException("no packet " + commandId);
    }

    private uint ConnectLobby(TCP tcp, long usn)
    {
        Assert.True(tcp.Connect(_server.Address, (ushort)_server.Port, eServerType.LobbyServer));
        Packet packet = tcp.GetPacketForSend();
        packet.Write((ushort)1);
        packet.Write("key");
        packet.Write(usn);
        packet.Write((byte)0);
        packet.Write(0u);
        packet.Write("");
        packet.Write("");
        tcp.SendPacket((ushort)NGUSER_LOBBYSERVER_PROTOCOL.NG_CONNECT_REQ);

        Packet ack = Receive(tcp, (ushort)NGUSER_LOBBYSERVER_PROTOCOL.NG_CONNECT_ACK);
        byte result = 1;
        uint netId = 0;
        ack.Read(ref result);
        ack.Read(ref netId);
        Assert.Equal(0, result);
        return netId;
    }

    [Fact]
    public void LobbyConnectIsAcknowledged()
    {
        TCP tcp = new TCP();
        Assert.NotEqual(0u, ConnectLobby(tcp, 11));
        Assert.True(tcp.IsConnected());
        tcp.Disconnect();
    }
}
