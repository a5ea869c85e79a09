// Part of the web server stand-in: the player's skill choices, as protocols 31 and 32 read and change them.
using System.Collections.Generic;

namespace GameServer.Web
{
    public sealed partial class WebUser
    {
        // The skills chosen per play type, as rows of protocol 31.
        public Dictionary<int, Dictionary<string, object>> SkillEquips { get; } = new Dictionary<int, Dictionary<string, object>>();
    }
}
