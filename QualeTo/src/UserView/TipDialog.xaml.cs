/*
 * Tip dialog that shows a message and fades itself in the first time it loads. It invokes an
 * optional confirm callback with itself when its button is clicked. Only GetInstance attaches that
 * callback; a dialog built with the constructor alone does nothing when clicked. Closing the
 * dialog is left to the callback.
 */
using QualeTo.Util;
using System;
using System.Windows;
using System.Windows.Controls;

namespace QualeTo.UserView
{
    /// <summary>
    /// TipDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TipDialog : UserControl
    {
        Action<TipDialog> confirm;
        public static TipDialog GetInstance(string tip, Action<TipDialog> confirm = null)
        {
            var dialog = new TipDialog(tip);
            dialog.confirm = confirm;
            return dialog;
        }

        public TipDialog(string tip)
        {
            InitializeComponent();
            tb_tip.Text = tip;
            this.Loaded += TipDialog_Loaded;
            btn_confirm.Click += Btn_confirm_Click;
        }

        private void Btn_confirm_Click(object sender, RoutedEventArgs e)
        {
            confirm?.Invoke(this);
        }

        private void TipDialog_Loaded(object sender, RoutedEventArgs e)
        {
            new AnimUtil().AlphaIn(this);
            // The handler unsubscribes itself, so a later Loaded, such as after the dialog is
            // re-added to the visual tree, does not replay the fade-in.
            this.Loaded -= TipDialog_Loaded;
            AnimUtil.AddTransformAble(bor_content);
        }
    }
}
