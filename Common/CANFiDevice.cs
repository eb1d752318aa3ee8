using System.Net;

namespace LorvaNo.Tools.CANFi.Common
{
    /// <summary>
    /// A CANFi device: its name and network endpoint
    /// </summary>
    public class CANFiDevice
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="displayName"></param>
        public CANFiDevice(IPEndPoint ipAddress, string displayName)
        {
            IPAddress = ipAddress;
            DisplayName = displayName;
        }

        /// <summary>
        /// The name of the device
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// The endpoint of the device
        /// </summary>
        public IPEndPoint IPAddress { get; private set; }

        /// <summary>
        /// Equal when endpoint and name are
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            var other = obj as CANFiDevice;
            return other != null && IPAddress.Equals(other.IPAddress) && DisplayName == other.DisplayName;
        }

        /// <summary>
        /// Hash of the endpoint and name
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return IPAddress.GetHashCode() ^ DisplayName.GetHashCode();
        }
    }
}
