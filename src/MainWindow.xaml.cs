using System.Windows;
using LorvaNo.Tools.CANFi.ToolSuite.View_Models;

namespace LorvaNo.Tools.CANFi.ToolSuite
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The view model of the window
        /// </summary>
        private MainVM _ViewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            //Bind the view model, and stop discovery once the window has closed
            _ViewModel = new MainVM(Dispatcher);
            DataContext = _ViewModel;
            Closed += (sender, e) => _ViewModel.Dispose();
        }
    }
}
