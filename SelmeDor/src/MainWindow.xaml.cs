using QualeTo.ViewModel;
using SelmeDor.ViewModel;
using System.ComponentModel;
using System.Windows;

namespace SelmeDor
{
    /// <summary>
    /// Shows MainViewModel's page, the home page first, and the views over it.
    /// </summary>
    public partial class MainWindow : Window
    {
        private static MainWindow instance;

        public static MainWindow GetInstance()
        {
            return instance;
        }

        public MainWindow()
        {
            InitializeComponent();
            instance = this;
            DataContext = MainViewModel.Instance;
            MainViewModel.Instance.StartView(new HomeViewModel());
        }

        /// <summary>
        /// Closing only hides the window, which the tray menu shows again; the tray menu's exit
        /// shuts the program down.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
