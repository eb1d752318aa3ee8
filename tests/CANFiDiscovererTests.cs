using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LorvaNo.Tools.CANFi.Common;
using Xunit;

namespace LorvaNo.Tools.CANFi.Common.Tests
{
    /// <summary>
    /// Discovery of beacons sent to 127.0.0.1, as MainVM uses the discoverer
    /// </summary>
    public class CANFiDiscovererTests : IDisposable
    {
        /// <summary>
        /// The discoverer under test, on a free port
        /// </summary>
        private CANFiDiscoverer _Discoverer;
        /// <summary>
        /// The loopback endpoint the discoverer listens on
        /// </summary>
        private IPEndPoint _Target;
        /// <summary>
        /// The devices reported by the discoverer
        /// </summary>
        private BlockingCollection<CANFiDevice> _Reported = new BlockingCollection<CANFiDevice>();

        /// <summary>
        /// Start a discoverer on a free port
        /// </summary>
        public CANFiDiscovererTests()
        {
            int port;
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            _Target = new IPEndPoint(IPAddress.Loopback, port);
            _Discoverer = new CANFiDiscoverer(port);
            _Discoverer.NewDevicesDiscovered += (sender, e) => _Reported.Add(e.Device);
            _Discoverer.StartDiscovering();
        }

        /// <summary>
        /// Stop the discoverer
        /// </summary>
        public void Dispose()
        {
            _Discoverer.Dispose();
        }

        /// <summary>
        /// A device's socket on 127.0.0.1
        /// </summary>
        private static UdpClient NewDevice()
        {
            return new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        }

        /// <summary>
        /// Send a beacon with the name
        /// </summary>
        private void SendBeacon(UdpClient device, string name)
        {
            byte[] beacon = Encoding.UTF8.GetBytes(name);
            device.Send(beacon, beacon.Length, _Target);
        }

        /// <summary>
        /// The next reported device, or null when none comes in time
        /// </summary>
        private CANFiDevice NextReported(int timeoutMs = 5000)
        {
            CANFiDevice device;
            return _Reported.TryTake(out device, timeoutMs) ? device : null;
        }

        /// <summary>
        /// A beacon is reported once with its name and endpoint, and a second device is reported too
        /// </summary>
        [Fact]
        public void NewDeviceIsReportedOnce()
        {
            using (var first = NewDevice())
            using (var second = NewDevice())
            {
                SendBeacon(first, "Bench Ä");
                var device = NextReported();
                Assert.Equal("Bench Ä", device.DisplayName);
                Assert.Equal(first.Client.LocalEndPoint, device.IPAddress);

                //The repeated beacon is received before the second device's and is not reported
                SendBeacon(first, "Bench Ä");
                SendBeacon(second, "Bench B");
                Assert.Equal(second.Client.LocalEndPoint, NextReported().IPAddress);
                Assert.Null(NextReported(300));
            }
        }

        /// <summary>
        /// Nothing is reported while paused; after Refresh and Resume a known device is reported again
        /// </summary>
        [Fact]
        public void RefreshReportsKnownDeviceAgain()
        {
            using (var first = NewDevice())
            using (var second = NewDevice())
            {
                SendBeacon(first, "Bench A");
                Assert.NotNull(NextReported());

                //A device not known yet is not reported while paused
                _Discoverer.Pause();
                SendBeacon(second, "Bench B");
                Assert.Null(NextReported(500));

                _Discoverer.Refresh();
                _Discoverer.Resume();
                SendBeacon(first, "Bench A");
                Assert.Equal("Bench A", NextReported().DisplayName);
            }
        }
    }
}
