// Stand-in for UNet's SyncList<T> and SyncListUInt (UnityEngine.Networking). The host's client shares the server's
// object, so the list is a plain list: Add, Remove and enumeration as src uses them.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public abstract class SyncList<T>
    {
        readonly List<T> m_Objects = new List<T>();

        public void Add(T item)
        {
            m_Objects.Add(item);
        }

        public bool Remove(T item)
        {
            return m_Objects.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_Objects.GetEnumerator();
        }
    }

    public class SyncListUInt : SyncList<uint>
    {
    }
}
