/*
 * Overlay that collects a username and password and passes them to a callback from the caller. On
 * load it fades in, slides its content panel up from the bottom, and then focuses the username
 * box. Confirm trims both fields and continues only when neither is empty. It then invokes the
 * input callback with a new UserInfo and closes. Clicking the backdrop or the close button invokes
 * the cancel callback before closing. Closing animates the panel out, and only after that asks
 * MainViewModel.Instance to remove this view.
 */
using QualeTo.Model;
using QualeTo.Util;
using QualeTo.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace QualeTo.UserView
{
    /// <summary>
    /// Interaction logic for UserInputView.xaml
    /// </summary>
    public partial class UserInputView : TransitionsUserControl
    {
        private Action<UserInfo> inputAction;
        private Action cancelAction;

        public UserInputView(string username, string password, Action<UserInfo> inputAction, Action cancelAction = null)
        {
            InitializeComponent();
            Loaded += InputBarcodeView_Loaded;
            this.inputAction = inputAction;
            this.cancelAction = cancelAction;
            btn_confirm.Click += Btn_confirm_Click;
            btn_close.Click += Btn_close_Click;
            btn_keyboard.Click += Btn_keyboard_Click;
            root.MouseDown += Root_MouseDown;
            // Clicks inside the panel are marked handled so they do not bubble up to root and
            // trigger the cancel path.
            view_content.MouseDown += View_content_MouseDown;

            // Only non-empty values are prefilled; otherwise the controls keep their defaults.
            if (!string.IsNullOrEmpty(username))
            {
                tb_username.Text = username;
            }
            if (!string.IsNullOrEmpty(password))
            {
                pb_password.Password = password;
            }
        }

        private void View_content_MouseDown(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        private void Root_MouseDown(object sender, RoutedEventArgs e)
        {
            cancelAction?.Invoke();
            Close();
        }

        private void Btn_keyboard_Click(object sender, RoutedEventArgs e)
        {
            // After the on-screen keyboard opens, the username is focused and selected, so typing
            // replaces it.
            KeyboardUtil.ShowKeyBoard();
            tb_username.Focus();
            tb_username.SelectAll();
        }

        private void Btn_close_Click(object sender, RoutedEventArgs e)
        {
            cancelAction?.Invoke();
            Close();
        }

        private void InputBarcodeView_Loaded(object sender, RoutedEventArgs e)
        {
            TranIn(AnimUtil.Animation.AlphaIn);
            // The panel gets transform support here, just before its entrance animation.
            AnimUtil.AddTransformAble(view_content);

            new AnimUtil().MiniBottomAlphaIn(view_content, () =>
            {
                tb_username.Focus();
            });
        }

        private void Btn_confirm_Click(object sender, RoutedEventArgs e)
        {
            InputCompleted();
        }

        private void InputCompleted()
        {
            string username = tb_username.Text.Trim();
            // The password is trimmed as well, so " abc " becomes "abc", and a password of only
            // spaces counts as empty.
            string password = pb_password.Password.Trim();
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return;
            }
            var user = new UserInfo() { Username = username, Password = password };
            inputAction?.Invoke(user);
            Close();
        }

        private void Close()
        {
            new AnimUtil().MiniBottomAlphaOut(view_content, () =>
            {
                // Removal waits for the exit animation's completion callback, so the panel stays
                // visible until the animation ends.
                MainViewModel.Instance.HideCustomView(this);
            });
        }
    }
}
