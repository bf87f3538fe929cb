using QualeTo.UserView;
using SelmeDor.ViewModel;
using System.Windows.Input;

namespace SelmeDor.View
{
    /// <summary>
    /// The home page: device and inventory status, connect and start, session, target and power.
    /// </summary>
    public partial class HomeView : TransitionsUserControl
    {
        public HomeView()
        {
            InitializeComponent();
            // A drag of the slider or a step on it ends with the mouse released, when its value is
            // in place: that is when the power goes to the reader.
            slider_power.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler((s, e) =>
                ((HomeViewModel)DataContext).ValueChangedCommand.Execute(null)), true);
        }
    }
}
