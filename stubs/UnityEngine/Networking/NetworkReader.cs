// Stand-in for UnityEngine.Networking.NetworkReader (UNet HLAPI): reads back what NetworkWriter wrote, in the same
// layout. Reading past the end throws.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkReader
    {
        readonly byte[] m_Buffer;
        int m_Position;

        internal NetworkReader(byte[] buffer)
        {
            m_Buffer = buffer;
        }

        byte ReadByte()
        {
            if (m_Position >= m_Buffer.Length)
            {
                throw new IndexOutOfRangeException("NetworkReader: read past the end of " + m_Buffer.Length + " bytes");
            }
            return m_Buffer[m_Position++];
        }

        uint ReadLittleEndian(int byteCount)
        {
            uint value = 0;
            for (int i = 0; i < byteCount; i++)
            {
                value |= (uint)ReadByte() << (8 * i);
            }
            return value;
        }

        public bool ReadBoolean()
        {
            return ReadByte() != 0;
        }

        internal short ReadInt16()
        {
            return (short)ReadLittleEndian(2);
        }

        public int ReadInt32()
        {
            return (int)ReadLittleEndian(4);
        }

        public float ReadSingle()
        {
            return BitConverter.Int32BitsToSingle((int)ReadLittleEndian(4));
        }

        public string ReadString()
        {
            // This stub reads any 16-bit length, whereas UNet's reader throws
            // IndexOutOfRangeException for a length at or over its string limit.
            int count = (int)ReadLittleEndian(2);
            byte[] bytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                bytes[i] = ReadByte();
            }
            return Encoding.UTF8.GetString(bytes);
        }

        public Vector2 ReadVector2()
        {
            float x = ReadSingle();
            float y = ReadSingle();
            return new Vector2(x, y);
        }

        public Vector3 ReadVector3()
        {
            float x = ReadSingle();
            float y = ReadSingle();
            float z = ReadSingle();
            return new Vector3(x, y, z);
        }

        public NetworkInstanceId ReadNetworkId()
        {
            return new NetworkInstanceId(ReadPackedUInt32());
        }

        public uint ReadPackedUInt32()
        {
            byte a0 = ReadByte();
            if (a0 <= 240)
            {
                return a0;
            }
            if (a0 <= 248)
            {
                byte a1 = ReadByte();
                return 240 + 256 * (uint)(a0 - 241) + a1;
            }
            if (a0 == 249)
            {
                byte a1 = ReadByte();
                byte a2 = ReadByte();
                return 2288 + 256 * (uint)a1 + a2;
            }
            if (a0 == 250)
            {
                return ReadLittleEndian(3);
            }
            if (a0 == 251)
            {
                return ReadLittleEndian(4);
            }
            throw new IndexOutOfRangeException("NetworkReader.ReadPackedUInt32: bad first byte " + a0);
        }
    }
}
