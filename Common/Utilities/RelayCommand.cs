using System;
using System.Windows.Input;

namespace LorvaNo.Tools.CANFi.Common.Utilities
{
    /// <summary>
    /// A command that runs an action, always executable
    /// </summary>
    public class RelayCommand : ICommand
    {
        /// <summary>
        /// The action to run
        /// </summary>
        private Action<object> _Execute;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="execute"></param>
        public RelayCommand(Action<object> execute)
        {
            _Execute = execute;
        }

        /// <summary>
        /// Never raised: the command can always execute
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// The command can always execute
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Run the action with the parameter
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            _Execute(parameter);
        }
    }
}
