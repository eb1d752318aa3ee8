using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using LorvaNo.Tools.CANFi.Common;
using LorvaNo.Tools.CANFi.Common.Utilities;
using System.Reflection;
using System.Windows.Data;
using LorvaNo.Tools.CANFi.Common.View_Models;

namespace LorvaNo.Tools.CANFi.ToolSuite.View_Models
{
    public class MainVM : ViewModelBase
    {
        /// <summary>
        /// Inner trace object
        /// </summary>
        private TraceSource _trace;
        /// <summary>
        /// An instance of CANFi discoverer
        /// </summary>
        private CANFiDiscoverer _Discoverer;
        /// <summary>
        /// A dispatch wrapped event handler for the canfi discoverer
        /// </summary>
        private delegate void OnDeviceDiscoveredDelegate(CANFiDevice device);

        /// <summary>
        /// Locker for accessing the discovered device collection
        /// </summary>
        private object _DiscoverLock = new object();
        /// <summary>
        /// Property of status bar information
        /// </summary>
        private string _StatusBarMessage = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dispatcher"></param>
        public MainVM(Dispatcher dispatcher) : base(dispatcher)
        {
            _trace = new TraceSource("MainVMTraceSrc");
            _trace.TraceInformation("MainVM Constructed.");

            //Cache the application information
            setAppTitle();

            //Init the name of the view model
            DisplayName = "MainVM";

            //Init the collections
            Workspaces = new ObservableCollection<WorkspaceVM>();
            // Both collections must exist before discovery starts, since the discovery handler
            // adds to Devices.
            Devices = new ObservableCollection<CANFiDeviceVM>();

            _Discoverer = new CANFiDiscoverer(55555);
            // The handler is attached before StartDiscovering so devices reported right after
            // discovery starts are not lost.
            _Discoverer.NewDevicesDiscovered += new EventHandler<CANFiDiscoverer.NewDeviceDiscoveredEventArgs>(_Discoverer_NewDevicesDiscovered);
            _Discoverer.StartDiscovering();

            //Set the status bar
            StatusBarMessage = "Discovering devices...";
        }

        /// <summary>
        /// Caches the application title and version
        /// </summary>
        private void setAppTitle()
        {
            //Show the title and version in the title bar
            Assembly assy = Assembly.GetEntryAssembly();
            AssemblyDescriptionAttribute desc = (AssemblyDescriptionAttribute)assy.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0];
            AssemblyName name = assy.GetName();

            //Title and Version Number
            AppTitleWithVersion = string.Format("{0} ({1})", desc.Description, name.Version);
            AppTitle = desc.Description;
            Version = name.Version.ToString();
            // Only AppTitle raises a change. This runs from the constructor, before any binding
            // reads the other values.
            FirePropertyChangedEvent("AppTitle");

        }

        /// <summary>
        /// Cached application title
        /// </summary>
        public string AppTitleWithVersion { 
            get;
            private set;
        }

        /// <summary>
        /// Cached application title without version information
        /// </summary>
        public string AppTitle
        {
            get;
            private set;
        }

        /// <summary>
        /// Version number
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// Dispose of objects
        /// </summary>
        public override void Dispose()
        {
            //Dispose of the discoverer
            _trace.TraceInformation("MainVM Disposed.");
            _Discoverer.Dispose();
        }

        /// <summary>
        /// Command to add a manual device
        /// </summary>
        public ICommand AddDeviceCommand
        {
            get
            {
                return new RelayCommand((parm) => OnAddADevice());
            }
        }
        /// <summary>
        /// Method is used to manually add a device
        /// </summary>
        private void OnAddADevice()
        {
            // Every call adds another entry with the same fixed endpoint. Unlike discovery, no
            // duplicate check is made.
            IPEndPoint iep = new IPEndPoint(IPAddress.Parse("1.2.3.4"), 2000);
            var dev = new CANFiDevice(iep, "Manual Device");
            var vm = new CANFiDeviceVM(dev, Application.Current.Dispatcher);
            Devices.Add(vm);
        }

        /// <summary>
        /// Method is used to wrap the canfi discovery event with the ui
        /// dispatcher so that the data can be exposed in the collections
        /// for the UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _Discoverer_NewDevicesDiscovered(object sender, CANFiDiscoverer.NewDeviceDiscoveredEventArgs e)
        {
            // The discoverer's event can arrive off the UI thread. BeginInvoke queues
            // OnDeviceDiscovered on the dispatcher so Devices is only changed on the thread that
            // owns its bindings, and the discoverer does not wait for it.
            _Dispatcher.BeginInvoke(new OnDeviceDiscoveredDelegate(OnDeviceDiscovered), e.Device);
        }

        /// <summary>
        /// Perform discovered device synchronization
        /// </summary>
        /// <param name="device"></param>
        private void OnDeviceDiscovered(CANFiDevice device)
        {
            //Record the discovered device
            var vm = new CANFiDeviceVM(device, Application.Current.Dispatcher);
            // A new CANFiDeviceVM is built for every event, so this duplicate check depends on
            // CANFiDeviceVM's equality, not on reference identity.
            if (!Devices.Contains(vm))
            {
                _trace.TraceInformation("Device Discovered: {0}-{1}.", device.DisplayName, device.IPAddress.ToString());
                // Takes the same lock as the refresh so an add cannot interleave with clearing the
                // list.
                lock (_DiscoverLock)
                {
                    Devices.Add(vm);
                }
            }

            //Update the status bar
            StatusBarMessage = "Ready";
        }

        /// <summary>
        /// Refresh the discovered device list
        /// </summary>
        public ICommand RefreshDiscoveredDevices
        {
            get
            {
                return new RelayCommand((parm) => OnRefreshDiscoveredDevices());
            }
        }
        /// <summary>
        /// Method to close all resources and refresh the list of devices
        /// </summary>
        private void OnRefreshDiscoveredDevices()
        {
            _trace.TraceInformation("Refreshing the discovered devices");

            //Close all open workspaces and remove the devices
            _Discoverer.Pause();
            // Discovery is paused before this lock and resumed after it, so no device is reported
            // while workspaces are closed, the list is cleared and the discoverer is refreshed.
            lock (_DiscoverLock)
            {
                // Copied because the loop removes items from Workspaces, and changing an
                // ObservableCollection while enumerating it throws.
                var ws = new List<WorkspaceVM>(Workspaces);
                foreach (var w in ws)
                {
                    w.Close();
                    // Detached so the disposed workspace no longer calls back into
                    // vm_RequestClose.
                    w.RequestClose -= vm_RequestClose;
                    Workspaces.Remove(w);
                    w.Dispose();
                }

                //Clear the devices
                Devices.Clear();

                //Refresh the devices
                _Discoverer.Refresh();
            }

            //Resume discovery
            _Discoverer.Resume();

            //Update the status bar
            StatusBarMessage = "Discovering devices...";
        }

        /// <summary>
        /// Command to show the selected workspace
        /// </summary>
        public ICommand AddWorkspace
        {
            get
            {
                return new RelayCommand((parm) => OnAddNewWorkspace(parm));
            }
        }
        /// <summary>
        /// Method to add and activate a new workspace
        /// </summary>
        /// <param name="parm"></param>
        private void OnAddNewWorkspace(object parm)
        {
            //Determine the device type
            if (parm is CANFiDeviceVM)
            {
                // A command parameter that is not a CANFiDeviceVM is ignored, and the status bar
                // is left unchanged.
                var selectedDevice = (CANFiDeviceVM)parm;
                _trace.TraceInformation("Creating a new workspace for device {0}", selectedDevice.DisplayName);
                //A view model of its own, since closing the workspace disposes it
                CreateNewWorkspace(new CANFiDeviceVM(selectedDevice.Device, Application.Current.Dispatcher));
                StatusBarMessage = string.Format("{0} selected.", selectedDevice.DisplayName);
            }
        }

        /// <summary>
        /// The status bar message property
        /// </summary>
        public string StatusBarMessage
        {
            get { return _StatusBarMessage; }
            set { _StatusBarMessage = value;
                FirePropertyChangedEvent("StatusBarMessage");
            }
        }
        /// <summary>
        /// Show/hide the progress bar
        /// </summary>
        public bool ShowStatusBarProgressBar
        {
            get; private set;
        }

        #region WORKSPACE
        /// <summary>
        /// Create a new workspace
        /// </summary>
        /// <param name="deviceVM"></param>
        private void CreateNewWorkspace(CANFiDeviceVM deviceVM)
        {
            //Nothing to create without a device
            if (deviceVM == null)
            {
                // A null device changes nothing. A device already in Workspaces is not added,
                // subscribed or selected again, so one device keeps at most one workspace.
                return;
            }

            //Create if there is no existing workspace
            if (!Workspaces.Contains(deviceVM))
            {
                //Add a close listener
                deviceVM.RequestClose += vm_RequestClose;

                //Add to the collection
                Workspaces.Add(deviceVM);

                //Select the workspace
                SetActiveWorkspace(deviceVM);
            }
        }

        /// <summary>
        /// The list of discovered devices
        /// </summary>
        public ObservableCollection<CANFiDeviceVM> Devices { get; set; }
        #endregion 

        #region CLOSING
        /// <summary>
        /// Handle the close request for the VM
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void vm_RequestClose(object sender, EventArgs e)
        {
            //Determine the workspace type
            if (sender is WorkspaceVM)
            {
                // Only WorkspaceVM senders are handled. The handler is detached before Close, so a
                // RequestClose raised again during Close does not repeat this removal and
                // disposal.
                var workspace = (WorkspaceVM)sender;
                _trace.TraceInformation("Closing workspace {0}", workspace.DisplayName);

                //Remove the workspace
                workspace.RequestClose -= vm_RequestClose;
                Workspaces.Remove(workspace);

                //Close it
                workspace.Close();
                workspace.Dispose();

                //Update the status
                StatusBarMessage = "Workspace has been removed.";
            }
        }
        #endregion

        #region COLLECTIONS
        /// <summary>
        /// The workspaces collection
        /// </summary>
        public ObservableCollection<WorkspaceVM> Workspaces { get; private set; }

        /// <summary>
        /// A method to set the active workspace
        /// </summary>
        /// <param name="workspace"></param>
        void SetActiveWorkspace(WorkspaceVM workspace)
        {
            //Move to the current collection of workspaces
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(Workspaces);
            if (collectionView != null)
            {
                // Moving the default view's current item selects the workspace in controls bound
                // to Workspaces that follow the current item.
                collectionView.MoveCurrentTo(workspace);
            }
        }
        #endregion
    }
}
