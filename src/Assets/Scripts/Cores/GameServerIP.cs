namespace Assets.Scripts.Cores
{
    /// <summary>
    /// Address of the lobby/game TCP server from the game server information protocol.
    /// </summary>
    public class GameServerIP
    {
        public string pvp_ip = string.Empty;
        public int pvp_port;

        public void SetData(WebProcessor.JSResult result)
        {
            pvp_ip = result.GetValue("pvp_ip");
            pvp_port = result.GetValue<int>("pvp_port");
        }
    }
}
