// Stands in for the game server's part in a match: it keeps each player's health from the health
// the player's client reports when its map has loaded, takes the damage the clients report off it,
// tells the room the health after each hit and the death when it runs out, and can drop a user's
// connection as a network failure would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class LobbyServer
    {
        const ushort DamageNotice = 29, DeadNotice = 30;

        readonly Dictionary<uint, float> _health = new Dictionary<uint, float>();

        void _Damage(Client c, Message m)
        {
            uint attacker = m.ReadUInt();
            byte[] hit = m.Rest();
            var r = new Message(DamageReq, hit);
            uint attacked = r.ReadUInt();
            r.ReadByte();
            r.ReadByte();
            r.ReadByte();
            float amount = r.ReadFloat();
            float health;
            if (!_health.TryGetValue(attacked, out health) || health <= 0f)
            {
                return;
            }
            health = Math.Max(health - amount, 0f);
            _health[attacked] = health;
            _ToRoom(c, new Message(DamageNotice).UInt(attacker).Float(health).Bytes(hit), false);
            if (health <= 0f)
            {
                // The dead notice goes by the killer's id: no dance animation, killed by a player (1), not an object.
                _ToRoom(c, new Message(DeadNotice).UInt(attacker).UInt(attacked).Byte(0).Byte(1).Byte(0), false);
            }
        }

        /// <summary>
        /// Closes the connections of a user, as a failing network would.
        /// </summary>
        public void Disconnect(long usn)
        {
            lock (_gate)
            {
                foreach (var c in _clients.Where(x => x.Usn == usn).ToList())
                {
                    c.Tcp.Close();
                }
            }
        }
    }
}
