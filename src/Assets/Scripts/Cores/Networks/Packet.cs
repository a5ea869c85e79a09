/*
 * Builds and parses one message in a growable byte buffer. Writes append at _length and grow the
 * buffer when needed, reads take bytes from _readPos, and both start right after the header.
 * ToArray stamps the total length into the header before copying the message out, so the size
 * field is valid only in arrays it returns. A received packet wraps the given array directly, and
 * a read that runs past the array's end throws.
 */
using System;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Cores.Networks
{
	/// <summary>
	/// One message of the lobby/game/chat servers: a 4-byte header (ushort total size including
	/// the header, ushort command id) and the body. Numbers are little-endian, bool is one byte,
	/// a string is a ushort byte count and its UTF-8 bytes, vectors and quaternions are floats.
	/// </summary>
	public class Packet
	{
		public const int HeaderSize = 4;

		byte[] _buffer;
		/// <summary>
		/// The write cursor and the end of the data. Like _readPos, it starts after the header,
		/// which the Write overloads never touch.
		/// </summary>
		int _length = HeaderSize;
		int _readPos = HeaderSize;

		public Packet()
		{
			_buffer = new byte[256];
		}

		public Packet(byte[] data)
		{
			_buffer = data;
			// The caller's array is used without copying. Its whole length counts as data, header
			// included.
			_length = data.Length;
		}

		public ushort CommandID
		{
			get { return BitConverter.ToUInt16(_buffer, 2); }
			set { BitConverter.TryWriteBytes(new Span<byte>(_buffer, 2, 2), value); }
		}

		public int Length { get { return _length; } }

		public void Clear()
		{
			// Only the cursors are reset: the buffer keeps its size and contents, and the command
			// id in the header stays as it was.
			_length = HeaderSize;
			_readPos = HeaderSize;
		}

		public bool IsRemainData()
		{
			return _readPos < _length;
		}

		/// <summary>
		/// The whole message with its size written into the header.
		/// </summary>
		public byte[] ToArray()
		{
			// A length over 65535 doesn't fit in the ushort and wraps around.
			BitConverter.TryWriteBytes(new Span<byte>(_buffer, 0, 2), (ushort)_length);
			byte[] data = new byte[_length];
			Array.Copy(_buffer, data, _length);
			return data;
		}

		Span<byte> _Reserve(int size)
		{
			if (_length + size > _buffer.Length)
			{
				// The buffer grows to at least twice its size. For example, a 256-byte buffer
				// holding 250 bytes that needs 300 more grows to max(512, 550) = 550.
				Array.Resize(ref _buffer, Math.Max(_buffer.Length * 2, _length + size));
			}
			var span = new Span<byte>(_buffer, _length, size);
			_length += size;
			return span;
		}

		ReadOnlySpan<byte> _Take(int size)
		{
			var span = new ReadOnlySpan<byte>(_buffer, _readPos, size);
			_readPos += size;
			return span;
		}

		public void Write(byte value) { _Reserve(1)[0] = value; }
		public void Write(sbyte value) { _Reserve(1)[0] = (byte)value; }
		/// <summary>
		/// True is written as 1 and false as 0, and Read treats any nonzero byte as true.
		/// </summary>
		public void Write(bool value) { _Reserve(1)[0] = value ? (byte)1 : (byte)0; }
		public void Write(short value) { BitConverter.TryWriteBytes(_Reserve(2), value); }
		public void Write(ushort value) { BitConverter.TryWriteBytes(_Reserve(2), value); }
		public void Write(int value) { BitConverter.TryWriteBytes(_Reserve(4), value); }
		public void Write(uint value) { BitConverter.TryWriteBytes(_Reserve(4), value); }
		public void Write(long value) { BitConverter.TryWriteBytes(_Reserve(8), value); }
		public void Write(ulong value) { BitConverter.TryWriteBytes(_Reserve(8), value); }
		public void Write(float value) { BitConverter.TryWriteBytes(_Reserve(4), value); }
		public void Write(double value) { BitConverter.TryWriteBytes(_Reserve(8), value); }

		public void Write(string value)
		{
			// A null string is sent as an empty one, which is just a zero length.
			byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
			// This is the UTF-8 byte count, not the character count: "é" takes 2 bytes. A string
			// over 65535 bytes gets a wrapped count, but all of its bytes are still appended.
			Write((ushort)bytes.Length);
			bytes.CopyTo(_Reserve(bytes.Length));
		}

		public void Write(Vector2 value)
		{
			// The components go in with no marker between them, so Read must use the same types in
			// the same order.
			Write(value.x);
			Write(value.y);
		}

		public void Write(Vector3 value)
		{
			Write(value.x);
			Write(value.y);
			Write(value.z);
		}

		public void Write(Quaternion value)
		{
			Write(value.x);
			Write(value.y);
			Write(value.z);
			Write(value.w);
		}

		public void Read(ref byte value) { value = _Take(1)[0]; }
		public void Read(ref sbyte value) { value = (sbyte)_Take(1)[0]; }
		public void Read(ref bool value) { value = _Take(1)[0] != 0; }
		public void Read(ref short value) { value = BitConverter.ToInt16(_Take(2)); }
		public void Read(ref ushort value) { value = BitConverter.ToUInt16(_Take(2)); }
		public void Read(ref int value) { value = BitConverter.ToInt32(_Take(4)); }
		public void Read(ref uint value) { value = BitConverter.ToUInt32(_Take(4)); }
		public void Read(ref long value) { value = BitConverter.ToInt64(_Take(8)); }
		public void Read(ref ulong value) { value = BitConverter.ToUInt64(_Take(8)); }
		public void Read(ref float value) { value = BitConverter.ToSingle(_Take(4)); }
		public void Read(ref double value) { value = BitConverter.ToDouble(_Take(8)); }

		public void Read(ref string value)
		{
			ushort size = 0;
			Read(ref size);
			value = Encoding.UTF8.GetString(_Take(size));
		}

		public void Read(ref Vector2 value)
		{
			Read(ref value.x);
			Read(ref value.y);
		}

		public void Read(ref Vector3 value)
		{
			Read(ref value.x);
			Read(ref value.y);
			Read(ref value.z);
		}

		public void Read(ref Quaternion value)
		{
			Read(ref value.x);
			Read(ref value.y);
			Read(ref value.z);
			Read(ref value.w);
		}
	}
}
