// Stands in for the game's own servers: the wire message of the lobby/game TCP server.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
    /// <summary>
    /// One message as the client's Packet lays it out: ushort total size, ushort command id, body.
    /// Little-endian numbers, one-byte bools, strings as a ushort byte count and UTF-8 bytes.
    /// </summary>
    public sealed class Message
    {
        readonly List<byte> _body = new List<byte>();
        readonly byte[] _data;
        int _pos;

        public Message(ushort command)
        {
            Command = command;
        }

        public Message(ushort command, byte[] body)
        {
            Command = command;
            _data = body;
        }

        public ushort Command { get; }

        public bool HasMore { get { return _pos < _data.Length; } }

        /// <summary>
        /// The unread rest of a received body.
        /// </summary>
        public byte[] Rest()
        {
            byte[] rest = new byte[_data.Length - _pos];
            Array.Copy(_data, _pos, rest, 0, rest.Length);
            _pos = _data.Length;
            return rest;
        }

        public Message Byte(byte v) { _body.Add(v); return this; }
        public Message Bool(bool v) { _body.Add(v ? (byte)1 : (byte)0); return this; }
        public Message UShort(ushort v) { _body.AddRange(BitConverter.GetBytes(v)); return this; }
        public Message Int(int v) { _body.AddRange(BitConverter.GetBytes(v)); return this; }
        public Message UInt(uint v) { _body.AddRange(BitConverter.GetBytes(v)); return this; }
        public Message Long(long v) { _body.AddRange(BitConverter.GetBytes(v)); return this; }
        public Message Float(float v) { _body.AddRange(BitConverter.GetBytes(v)); return this; }
        public Message Bytes(byte[] v) { _body.AddRange(v); return this; }

        public Message String(string v)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(v ?? string.Empty);
            UShort((ushort)bytes.Length);
            _body.AddRange(bytes);
            return this;
        }

        public byte ReadByte() { return _data[_pos++]; }
        public bool ReadBool() { return _data[_pos++] != 0; }
        public ushort ReadUShort() { ushort v = BitConverter.ToUInt16(_data, _pos); _pos += 2; return v; }
        public int ReadInt() { int v = BitConverter.ToInt32(_data, _pos); _pos += 4; return v; }
        public uint ReadUInt() { uint v = BitConverter.ToUInt32(_data, _pos); _pos += 4; return v; }
        public long ReadLong() { long v = BitConverter.ToInt64(_data, _pos); _pos += 8; return v; }
        public float ReadFloat() { float v = BitConverter.ToSingle(_data, _pos); _pos += 4; return v; }

        public string ReadString()
        {
            int size = ReadUShort();
            string v = Encoding.UTF8.GetString(_data, _pos, size);
            _pos += size;
            return v;
        }

        public byte[] ToArray()
        {
            byte[] bytes = new byte[4 + _body.Count];
            BitConverter.GetBytes((ushort)bytes.Length).CopyTo(bytes, 0);
            BitConverter.GetBytes(Command).CopyTo(bytes, 2);
            _body.CopyTo(bytes, 4);
            return bytes;
        }
    }
}
