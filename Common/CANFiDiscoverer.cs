using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LorvaNo.Tools.CANFi.Common
{
    /// <summary>
    /// Listens for the UDP beacons of CANFi devices: each datagram carries the device's name in UTF-8
    /// and comes from the device's endpoint
    /// </summary>
    public class CANFiDiscoverer : IDisposable
    {
        /// <summary>
        /// Event data of a newly discovered device
        /// </summary>
        public class NewDeviceDiscoveredEventArgs : EventArgs
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="device"></param>
            public NewDeviceDiscoveredEventArgs(CANFiDevice device)
            {
                Device = device;
            }

            /// <summary>
            /// The discovered device
            /// </summary>
            public CANFiDevice Device { get; private set; }
        }

        /// <summary>
        /// The UDP port the beacons arrive on
        /// </summary>
        private int _Port;
        /// <summary>
        /// The listening socket
        /// </summary>
        private UdpClient _Client;
        /// <summary>
        /// The devices already reported
        /// </summary>
        private HashSet<CANFiDevice> _KnownDevices = new HashSet<CANFiDevice>();
        /// <summary>
        /// Locker for the known devices and the paused state
        /// </summary>
        private object _Lock = new object();
        /// <summary>
        /// Beacons are ignored while true
        /// </summary>
        private bool _Paused;

        /// <summary>
        /// Raised from the receive thread once for each device not known yet
        /// </summary>
        public event EventHandler<NewDeviceDiscoveredEventArgs> NewDevicesDiscovered;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="port"></param>
        public CANFiDiscoverer(int port)
        {
            _Port = port;
        }

        /// <summary>
        /// Bind the port on all local addresses and receive beacons on a background thread
        /// </summary>
        public void StartDiscovering()
        {
            _Client = new UdpClient(new IPEndPoint(IPAddress.Any, _Port));
            var thread = new Thread(ReceiveBeacons);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Receive beacons until the socket is closed
        /// </summary>
        private void ReceiveBeacons()
        {
            try
            {
                while (true)
                {
                    IPEndPoint source = null;
                    byte[] beacon = _Client.Receive(ref source);
                    var device = new CANFiDevice(source, Encoding.UTF8.GetString(beacon));

                    //Report only devices not known yet, and none while paused
                    lock (_Lock)
                    {
                        if (_Paused || !_KnownDevices.Add(device))
                        {
                            continue;
                        }
                    }
                    NewDevicesDiscovered?.Invoke(this, new NewDeviceDiscoveredEventArgs(device));
                }
            }
            catch (SocketException)
            {
                //The socket was closed by Dispose
            }
            catch (ObjectDisposedException)
            {
                //The socket was closed by Dispose
            }
        }

        /// <summary>
        /// Ignore beacons until Resume
        /// </summary>
        public void Pause()
        {
            lock (_Lock)
            {
                _Paused = true;
            }
        }

        /// <summary>
        /// Handle beacons again
        /// </summary>
        public void Resume()
        {
            lock (_Lock)
            {
                _Paused = false;
            }
        }

        /// <summary>
        /// Forget the known devices, so each is reported again at its next beacon
        /// </summary>
        public void Refresh()
        {
            lock (_Lock)
            {
                _KnownDevices.Clear();
            }
        }

        /// <summary>
        /// Close the socket, which ends the receive thread
        /// </summary>
        public void Dispose()
        {
            _Client.Close();
        }
    }
}
