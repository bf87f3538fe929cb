using QualeTo.UserView;

namespace SelmeDor.View
{
    /// <summary>
    /// The settings page: connect type, COM port or IP address, language, auto scan and boot run.
    /// </summary>
    public partial class SettingView : TransitionsUserControl
    {
        public SettingView()
        {
            InitializeComponent();
        }
    }
}
