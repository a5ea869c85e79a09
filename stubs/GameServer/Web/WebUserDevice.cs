// Part of the web server stand-in: the ids the player's device registers, the push token (protocol 55) and the
// advertising id (60).
namespace GameServer.Web
{
    public sealed partial class WebUser
    {
        public string PushToken { get; set; } = string.Empty;
        public string Adid { get; set; } = string.Empty;
    }
}
