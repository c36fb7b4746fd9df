// Stand-in for UnityEngine.Networking.NetworkWriter (UNet HLAPI): writes real bytes in UNet's layout, so that
// NetworkReader reads them back: numbers little-endian, a bool as one byte, a string as its UTF-8 byte count (at most
// 32768) in two bytes then the bytes, a Vector as its floats, a NetworkInstanceId and WritePackedUInt32 packed.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        // UNet's limit on a string's UTF-8 bytes.
        const int MaxStringLength = 1024 * 32;

        byte[] m_Buffer = new byte[64];
        int m_Position;

        public NetworkWriter()
        {
        }

        // The bytes written so far: what SendRPCInternal, SendCommandInternal and NetworkClient.Send read back.
        internal byte[] ToArray()
        {
            byte[] bytes = new byte[m_Position];
            Array.Copy(m_Buffer, bytes, m_Position);
            return bytes;
        }

        void WriteByte(byte value)
        {
            if (m_Position == m_Buffer.Length)
            {
                Array.Resize(ref m_Buffer, m_Buffer.Length * 2);
            }
            m_Buffer[m_Position++] = value;
        }

        void WriteLittleEndian(uint value, int byteCount)
        {
            for (int i = 0; i < byteCount; i++)
            {
                WriteByte((byte)(value >> (8 * i)));
            }
        }

        public void Write(bool value)
        {
            WriteByte((byte)(value ? 1 : 0));
        }

        public void Write(short value)
        {
            WriteLittleEndian((ushort)value, 2);
        }

        public void Write(int value)
        {
            WriteLittleEndian((uint)value, 4);
        }

        public void Write(float value)
        {
            WriteLittleEndian((uint)BitConverter.SingleToInt32Bits(value), 4);
        }

        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            if (bytes.Length > MaxStringLength)
            {
                throw new IndexOutOfRangeException("Serialize(string) too long: " + bytes.Length);
            }
            WriteLittleEndian((uint)bytes.Length, 2);
            foreach (byte b in bytes)
            {
                WriteByte(b);
            }
        }

        public void Write(Vector2 value)
        {
            Write(value.x);
            Write(value.y);
        }

        public void Write(Vector3 value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
        }

        public void Write(NetworkInstanceId value)
        {
            WritePackedUInt32(value.Value);
        }

        // UNet's packed form: 0-240 in one byte; up to 2287 in two (241 + the high byte of value-240, then its low
        // byte); up to 67823 in three (249, then value-2288 high byte first); up to 2^24-1 in four (250, then three
        // bytes little-endian); else five (251, then four bytes little-endian).
        public void WritePackedUInt32(uint value)
        {
            if (value <= 240)
            {
                WriteByte((byte)value);
            }
            else if (value <= 2287)
            {
                WriteByte((byte)((value - 240) / 256 + 241));
                WriteByte((byte)((value - 240) % 256));
            }
            else if (value <= 67823)
            {
                WriteByte(249);
                WriteByte((byte)((value - 2288) / 256));
                WriteByte((byte)((value - 2288) % 256));
            }
            else if (value <= 16777215)
            {
                WriteByte(250);
                WriteLittleEndian(value, 3);
            }
            else
            {
                WriteByte(251);
                WriteLittleEndian(value, 4);
            }
        }
    }
}
