using System.Windows.Threading;

namespace LorvaNo.Tools.CANFi.Common.View_Models
{
    /// <summary>
    /// The workspace of one CANFi device
    /// </summary>
    public class CANFiDeviceVM : WorkspaceVM
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="device"></param>
        /// <param name="dispatcher"></param>
        public CANFiDeviceVM(CANFiDevice device, Dispatcher dispatcher) : base(dispatcher)
        {
            Device = device;
            DisplayName = device.DisplayName;
        }

        /// <summary>
        /// The device of the workspace
        /// </summary>
        public CANFiDevice Device { get; private set; }

        /// <summary>
        /// Equal when made for an equal device
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            var other = obj as CANFiDeviceVM;
            return other != null && Device.Equals(other.Device);
        }

        /// <summary>
        /// Hash of the device
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return Device.GetHashCode();
        }
    }
}
