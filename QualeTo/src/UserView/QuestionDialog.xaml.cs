/*
 * A confirmation dialog control with a title, a message, and confirm and cancel buttons. The
 * constructor stores the texts and the two callbacks and wires the button handlers. When the
 * control loads, it plays its fade and slide-in animations, fills in the text and focuses the
 * confirm button. A button click only runs the matching callback; the control never removes
 * itself.
 */
using QualeTo.Util;
using System;
using System.Windows;
using System.Windows.Controls;

namespace QualeTo.UserView
{
    /// <summary>
    /// QuestionDialog.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionDialog : UserControl
    {
        public Action cancel;

        public Action confirm;

        public string msg;

        public string title;

        public QuestionDialog(string title, string msg, Action confirm, Action cancel)
        {
            InitializeComponent();
            this.title = title;
            this.msg = msg;
            this.confirm = confirm;
            this.cancel = cancel;

            this.Loaded += QuestionView_Loaded;
            btn_cancel.Click += Btn_cancel_Click;
            btn_confirm.Click += Btn_confirm_Click;
        }

        private void QuestionView_Loaded(object sender, RoutedEventArgs e)
        {
            AnimUtil.AddTransformAble(this);
            new AnimUtil().AlphaIn(this);

            AnimUtil.AddTransformAble(bor_content);
            new AnimUtil().MiniBottomAlphaIn(bor_content);

            tb_msg.Text = msg;
            // A null or empty title leaves whatever title text the XAML already shows.
            if (!string.IsNullOrEmpty(title))
            {
                tb_title.Text = title;
            }
            btn_confirm.Focus();
        }

        private void Btn_confirm_Click(object sender, RoutedEventArgs e)
        {
            // Either callback may be null, and then the click does nothing.
            confirm?.Invoke();
        }

        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            cancel?.Invoke();
        }
    }
}
