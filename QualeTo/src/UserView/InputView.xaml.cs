using QualeTo.Util;
using QualeTo.ViewModel;
using System;
using System.Windows;

namespace QualeTo.UserView
{
    /// <summary>
    /// One text field: the text confirmed, trimmed, goes to the input action. A click outside the
    /// panel or on the cross closes the view without it.
    /// </summary>
    public partial class InputView : TransitionsUserControl
    {
        private readonly Action<string> inputAction;

        public InputView(string text, Action<string> inputAction)
        {
            InitializeComponent();
            this.inputAction = inputAction;
            tb_input.Text = text;
            Loaded += InputView_Loaded;
            btn_confirm.Click += (s, e) => Confirm();
            btn_close.Click += (s, e) => Close();
            root.MouseDown += (s, e) => Close();
            view_content.MouseDown += (s, e) => e.Handled = true;
        }

        private void InputView_Loaded(object sender, RoutedEventArgs e)
        {
            TranIn(AnimUtil.Animation.AlphaIn);
            AnimUtil.AddTransformAble(view_content);
            new AnimUtil().MiniBottomAlphaIn(view_content, () => tb_input.Focus());
        }

        private void Confirm()
        {
            inputAction?.Invoke(tb_input.Text.Trim());
            Close();
        }

        private void Close()
        {
            new AnimUtil().MiniBottomAlphaOut(view_content, () => MainViewModel.Instance.HideCustomView(this));
        }
    }
}
