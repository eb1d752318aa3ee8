using System.Collections.ObjectModel;
using System.Net;
using LorvaNo.Tools.CANFi.Common.View_Models;
using Xunit;

namespace LorvaNo.Tools.CANFi.Common.Tests
{
    /// <summary>
    /// The device workspace as MainVM compares and closes it
    /// </summary>
    public class CANFiDeviceVMTests
    {
        /// <summary>
        /// A workspace for a device at 127.0.0.1 on the port
        /// </summary>
        private static CANFiDeviceVM NewDeviceVM(int port)
        {
            return new CANFiDeviceVM(new CANFiDevice(new IPEndPoint(IPAddress.Loopback, port), "Bench A"), null);
        }

        /// <summary>
        /// Workspaces made for equal devices count as one in a collection, another endpoint does not
        /// </summary>
        [Fact]
        public void DuplicateCheckComparesDevices()
        {
            var devices = new ObservableCollection<CANFiDeviceVM> { NewDeviceVM(2000) };
            Assert.Contains(NewDeviceVM(2000), devices);
            Assert.DoesNotContain(NewDeviceVM(2001), devices);
        }

        /// <summary>
        /// The close command asks the owner to close the workspace
        /// </summary>
        [Fact]
        public void CloseCommandRaisesRequestClose()
        {
            var vm = NewDeviceVM(2000);
            object sender = null;
            vm.RequestClose += (s, e) => sender = s;
            vm.CloseCommand.Execute(null);
            Assert.Same(vm, sender);
        }
    }
}
