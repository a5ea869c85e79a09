/*
 * Byte-sized flags; GameAndActor sets both bits, giving 0x03.
 */
using System;

namespace ExitGames.Client.Photon
{
    [Flags]
    public enum PropertyTypeFlag : byte
    {
        None = 0x00,
        Game = 0x01,
        Actor = 0x02,
        GameAndActor = Game | Actor,
    }
}
