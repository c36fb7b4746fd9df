// Stand-in for UnityEngine.Networking.NetworkInstanceId (UNet HLAPI): the id NetworkServer.Spawn gives an object
// (1, 2, ...). An object never spawned has the value 0; Invalid is uint.MaxValue, as in UNet.
namespace UnityEngine.Networking
{
    public struct NetworkInstanceId
    {
        readonly uint m_Value;

        internal NetworkInstanceId(uint value)
        {
            m_Value = value;
        }

        public uint Value { get { return m_Value; } }

        public static readonly NetworkInstanceId Invalid = new NetworkInstanceId(uint.MaxValue);

        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b)
        {
            return a.m_Value == b.m_Value;
        }

        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b)
        {
            return a.m_Value != b.m_Value;
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkInstanceId && ((NetworkInstanceId)obj).m_Value == m_Value;
        }

        public override int GetHashCode()
        {
            return (int)m_Value;
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }
}
