using System;
using System.ComponentModel;
using System.Windows.Threading;

namespace LorvaNo.Tools.CANFi.Common.View_Models
{
    /// <summary>
    /// Base of the view models: change notification, the UI dispatcher and disposal
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The dispatcher of the thread that owns the bound views
        /// </summary>
        protected Dispatcher _Dispatcher;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dispatcher"></param>
        protected ViewModelBase(Dispatcher dispatcher)
        {
            _Dispatcher = dispatcher;
        }

        /// <summary>
        /// Raised when a property value changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name shown for the view model
        /// </summary>
        public string DisplayName { get; protected set; }

        /// <summary>
        /// Raise the property changed event
        /// </summary>
        /// <param name="propertyName"></param>
        protected void FirePropertyChangedEvent(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Dispose of objects
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
