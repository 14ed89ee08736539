// Stand-in for the realtime server's client library (ExitGames.Client.Photon): the data types the game's Photon client reads and sends.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Keys and values of any type; a missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }

    public enum StatusCode
    {
    }

    public enum ConnectionProtocol
    {
        Udp,
    }
}
