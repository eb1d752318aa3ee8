using System.Windows;

namespace LorvaNo.Tools.CANFi.ToolSuite.Views
{
    /// <summary>
    /// Interaction logic for ExceptionViewer.xaml: shows the full text of the exception in its DataContext
    /// </summary>
    public partial class ExceptionViewer : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ExceptionViewer()
        {
            InitializeComponent();
        }
    }
}
