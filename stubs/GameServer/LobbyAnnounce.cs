// Part of the lobby server stand-in: the GM announcements (CTL_GM_ANNOUNCE_NOTICE) it sends to the lobby's
// players, on connecting and when one is made. GM_NOTICE, read when the server starts, makes one for a day.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class LobbyServer
    {
        const ushort GmAnnounceNotice = 40008;

        readonly List<Message> _announcements = _EnvAnnouncements();

        static List<Message> _EnvAnnouncements()
        {
            string text = Environment.GetEnvironmentVariable("GM_NOTICE");
            return string.IsNullOrEmpty(text) ? new List<Message>() : new List<Message> { _Announcement(1, text, DateTime.Now, DateTime.Now.AddDays(1)) };
        }

        static Message _Announcement(uint index, string text, DateTime start, DateTime end)
        {
            return new Message(GmAnnounceNotice).UInt(index).Long(new DateTimeOffset(start).ToUnixTimeSeconds())
                .Long(new DateTimeOffset(end).ToUnixTimeSeconds()).String(text).Byte(0);
        }

        /// <summary>
        /// Announces a text shown from start to end to the players in the lobby now and to those connecting later.
        /// </summary>
        public void Announce(uint index, string text, DateTime start, DateTime end)
        {
            lock (_gate)
            {
                Message notice = _Announcement(index, text, start, end);
                _announcements.Add(notice);
                foreach (var x in _Online.Where(x => x.Room == null).ToList())
                {
                    _Send(x, notice);
                }
            }
        }

        void _SendAnnouncements(Client c)
        {
            foreach (Message notice in _announcements)
            {
                _Send(c, notice);
            }
        }
    }
}
