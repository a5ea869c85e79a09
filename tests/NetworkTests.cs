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

    [Fact]
    public void ChatLineComesBackToTheSender()
    {
        TCP tcp = new TCP();
        ConnectLobby(tcp, 11);
        Packet packet = tcp.GetPacketForSend();
        packet.Write((byte)NGUSER_CHAT_MODE.NCM_ALL);
        packet.Write("hello");
        tcp.SendPacket((ushort)NGUSER_CHATSERVER_PROTOCOL.NG_CHAT_MSG_REQ);

        Packet ack = Receive(tcp, (ushort)NGUSER_CHATSERVER_PROTOCOL.NG_CHAT_MSG_ACK);
        byte mode = 0;
        string nick = null, text = null;
        ack.Read(ref mode);
        ack.Read(ref nick);
        ack.Read(ref text);
        Assert.Equal("User11", nick);
        Assert.Equal("hello", text);
        tcp.Disconnect();
    }

    [Fact]
    public void SearchGameLeadsToTheGameStartNotice()
    {
        TCP tcp = new TCP();
        uint netId = ConnectLobby(tcp, 12);
        Packet search = tcp.GetPacketForSend();
        search.Write((byte)1);
        search.Write((ushort)0);
        search.Write((byte)0);
        search.Write((byte)0);
        search.Write((byte)0);
        search.Write((byte)0);
        tcp.SendPacket((ushort)NGUSER_LOBBYSERVER_PROTOCOL.NG_SEARCHGAME_PVP_REQ);

        Packet match = Receive(tcp, (ushort)NGUSER_LOBBYSERVER_PROTOCOL.NG_SEARCHGAME_PVP_ACK);
        byte result = 1;
        ushort battle = 0, port = 0, playTime = 0;
        uint room = 0, password = 0, ip = 0, gameNetId = 0;
        match.Read(ref result);
        match.Read(ref battle);
        match.Read(ref room);
        match.Read(ref password);
        match.Read(ref ip);
        match.Read(ref port);
        match.Read(ref playTime);
        match.Read(ref gameNetId);
        Assert.Equal(0, result);

        Assert.True(tcp.Connect(new System.Net.IPAddress(ip).ToString(), port, eServerType.GameServer));
        Packet enter = tcp.GetPacketForSend();
        enter.Write(gameNetId);
        enter.Write(room);
        enter.Write(password);
        enter.Write(12L);
        enter.Write("key");
        enter.Write("");
        enter.Write("");
        enter.Write(0);
        tcp.SendPacket((ushort)NGUSER_GAMESERVER_PROTOCOL.NG_ENTER_REQ);
        Receive(tcp, (ushort)NGUSER_GAMESERVER_PROTOCOL.NG_ENTER_ACK);

        Packet info = tcp.GetPacketForSend();
        info.Write(0u); info.Write("User12"); info.Write(0u); info.Write(0u); info.Write(0u);
        for (int i = 0; i < 5; i++)
        {
            info.Write(0u); info.Write(""); info.Write(0u);
        }
        for (int i = 0; i < 2; i++)
        {
            info.Write(0u); info.Write("");
            for (int j = 0; j < 6; j++)
                info.Write(0u);
        }
        tcp.SendPacket((ushort)NGUSER_GAMESERVER_PROTOCOL.NG_CHAR_INFO_REQ);

        Receive(tcp, (ushort)NGUSER_GAMESERVER_PROTOCOL.NG_USERLIST_NOTICE);
        Receive(tcp, (ushort)NGUSER_GAMESERVER_PROTOCOL.NG_GAMESTART_NOTICE);
        tcp.Disconnect();
    }
}
