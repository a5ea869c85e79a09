/*
 * Converts numbers, strings and Unity vector, quaternion and color values to byte arrays and back.
 * Each Encode method returns a new array with the fields in declaration order, four bytes per
 * float. The matching Decode method reads the same offsets from index zero, so values round-trip
 * only if the slice reaches the decoder unchanged. BitConverter sets the byte order to the running
 * platform's (BitConverter.IsLittleEndian), so writer and reader must agree on it. No length or
 * type tag is written, so the caller must know what each slice holds.
 */
using UnityEngine;

using System.Text;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// Has no fields and every converter is static, so an instance made through the constructor
    /// adds nothing.
    /// </summary>
    internal class iuConverter
    {
        public iuConverter()
        {
        }


        /// <summary>
        /// Gives two bytes in platform order: 1 becomes 01 00 on a little-endian machine.
        /// </summary>
        public static byte[] EncodeShort(short inShort) 
        { 
            return System.BitConverter.GetBytes( inShort ); 
        }

        public static byte[] EncodeInteger(int inInt) 
        { 
            return System.BitConverter.GetBytes( inInt ); 
        }

        public static byte[] EncodeFloat(float inFloat) 
        { 
            return System.BitConverter.GetBytes( inFloat ); 
        }

        /// <summary>
        /// The result has exactly GetByteCount bytes, with no length prefix or terminator, so a
        /// reader must know where the string ends. "héllo" gives 6 bytes because é takes two in
        /// UTF-8. A null string makes GetByteCount throw ArgumentNullException.
        /// </summary>
        public static byte[] EncodeString(string inString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            int encodingByteCount = encoding.GetByteCount(inString);
            byte[] convertedBytes = new byte[encodingByteCount];
            
            System.Buffer.BlockCopy(encoding.GetBytes(inString), 0, convertedBytes, 0, encodingByteCount);
            
            return convertedBytes;
        }

        public static byte[] EncodeVector2(Vector2 inObject)
        {
            byte[] convertedBytes = new byte[8];
            
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.x), 0, convertedBytes, 0, 4 );
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.y), 0, convertedBytes, 4, 4 );
            
            return convertedBytes;
        }

        public static byte[] EncodeVector3(Vector3 inObject)
        {
            // For (1, 2, 3), the float 1 fills bytes 0 to 3, 2 fills 4 to 7 and 3 fills 8 to 11,
            // the offsets DecodeVector3 reads.
            byte[] convertedBytes = new byte[12];
            
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.x), 0, convertedBytes, 0, 4 );
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.y), 0, convertedBytes, 4, 4 );
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.z), 0, convertedBytes, 8, 4 );
            
            return convertedBytes;
        }

        public static byte[] EncodeVector4(Vector4 inObject)
        {
            byte[] convertedBytes = new byte[16];
            
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.x), 0, convertedBytes, 0, 4 );
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.y), 0, convertedBytes, 4, 4 );
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.z), 0, convertedBytes, 8, 4 );
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.w), 0, convertedBytes, 12, 4 );
            
            return convertedBytes;
        }

        /// <summary>
        /// Writes x, y, z, w as stored, without normalizing, so DecodeQuaternion returns the same
        /// four floats.
        /// </summary>
        public static byte[] EncodeQuaternion(Quaternion inObject)
        {
            byte[] convertedBytes = new byte[16];
            
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.x), 0, convertedBytes, 0, 4 );
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.y), 0, convertedBytes, 4, 4 );
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.z), 0, convertedBytes, 8, 4 );
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.w), 0, convertedBytes, 12, 4 );
            
            return convertedBytes;
        }

        /// <summary>
        /// Writes r, g, b and a as 32-bit floats, so values outside 0 to 1 survive at full
        /// precision; this is not the four-byte Color32 layout.
        /// </summary>
        public static byte[] EncodeColor(Color inObject)
        {
            byte[] convertedBytes = new byte[16];
            
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.r), 0, convertedBytes, 0, 4 );
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.g), 0, convertedBytes, 4, 4 );
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.b), 0, convertedBytes, 8, 4 );
            System.Buffer.BlockCopy( System.BitConverter.GetBytes(inObject.a), 0, convertedBytes, 12, 4 );
            
            return convertedBytes;
        }
        

        /// <summary>
        /// Reads only the first four bytes and ignores the rest; a shorter array throws, and so
        /// does null.
        /// </summary>
        public static int DecodeInteger(byte[] inBytes)
        {
            return System.BitConverter.ToInt32( inBytes, 0 );
        }

        public static float DecodeSingle(byte[] inBytes)
        {
            return System.BitConverter.ToSingle( inBytes, 0 );
        }

        /// <summary>
        /// Decodes the whole array as UTF-8, so the caller must pass exactly the bytes EncodeString
        /// produced; any extra trailing bytes become extra characters.
        /// </summary>
        public static string DecodeString(byte[] inBytes)
        {
            return System.Text.Encoding.UTF8.GetString(inBytes);
        }

        public static Vector2 DecodeVector2(byte[] inBytes)
        {
            Vector2 newValue = new Vector2();

            newValue.x = System.BitConverter.ToSingle( inBytes, 0 );
            newValue.y = System.BitConverter.ToSingle( inBytes, 4 );

            return newValue;
        }

        public static Vector3 DecodeVector3(byte[] inBytes)
        {
            Vector3 newValue = new Vector3();

            newValue.x = System.BitConverter.ToSingle( inBytes, 0 );
            newValue.y = System.BitConverter.ToSingle( inBytes, 4 );
            newValue.z = System.BitConverter.ToSingle( inBytes, 8 );

            return newValue;
        }

        public static Vector4 DecodeVector4(byte[] inBytes)
        {
            Vector4 newValue = new Vector4();

            newValue.x = System.BitConverter.ToSingle( inBytes, 0 );
            newValue.y = System.BitConverter.ToSingle( inBytes, 4 );
            newValue.z = System.BitConverter.ToSingle( inBytes, 8 );
            newValue.w = System.BitConverter.ToSingle( inBytes, 12 );

            return newValue;
        }

        public static Quaternion DecodeQuaternion(byte[] inBytes)
        {
            Quaternion newValue = new Quaternion();

            newValue.x = System.BitConverter.ToSingle( inBytes, 0 );
            newValue.y = System.BitConverter.ToSingle( inBytes, 4 );
            newValue.z = System.BitConverter.ToSingle( inBytes, 8 );
            newValue.w = System.BitConverter.ToSingle( inBytes, 12 );

            return newValue;
        }   

        /// <summary>
        /// Needs at least 16 bytes; with fewer, the first read past the end throws.
        /// </summary>
        public static Color DecodeColor(byte[] inBytes)
        {
            Color newValue = new Color();

            newValue.r = System.BitConverter.ToSingle( inBytes, 0 );
            newValue.g = System.BitConverter.ToSingle( inBytes, 4 );
            newValue.b = System.BitConverter.ToSingle( inBytes, 8 );
            newValue.a = System.BitConverter.ToSingle( inBytes, 12 );

            return newValue;
        }

    
    }
}
