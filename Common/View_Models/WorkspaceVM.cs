using System;
using System.Windows.Input;
using System.Windows.Threading;
using LorvaNo.Tools.CANFi.Common.Utilities;

namespace LorvaNo.Tools.CANFi.Common.View_Models
{
    /// <summary>
    /// A view model shown as a closable workspace tab
    /// </summary>
    public abstract class WorkspaceVM : ViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dispatcher"></param>
        protected WorkspaceVM(Dispatcher dispatcher) : base(dispatcher)
        {
        }

        /// <summary>
        /// Raised when the workspace asks to be closed
        /// </summary>
        public event EventHandler RequestClose;

        /// <summary>
        /// Command to close the workspace
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand((parm) => Close());
            }
        }

        /// <summary>
        /// Ask the owner to close the workspace
        /// </summary>
        public void Close()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }
    }
}
