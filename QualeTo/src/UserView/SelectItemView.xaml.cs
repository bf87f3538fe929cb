/*
 * A pop-up list that shows the given strings through a SelectItemViewModel. Picking one passes it
 * to selectAction and then closes the view. A mouse press that reaches root, or the close button,
 * closes without a pick. Closing plays a slide-out first and only then asks MainViewModel.Instance
 * to remove this view.
 */
using QualeTo.Util;
using QualeTo.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace QualeTo.UserView
{
    /// <summary>
    /// SelectItemView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectItemView : TransitionsUserControl
    {
        SelectItemViewModel selectItemViewModel = null;

        public Action<string> selectAction;

        public SelectItemView(List<string> items, Action<string> selectAction)
        {
            InitializeComponent();
            btn_close.Click += Btn_close_Click;
            this.root.MouseDown += Root_MouseDown;
            Loaded += SelectItemView_Loaded;

            selectItemViewModel = new SelectItemViewModel();
            // The items are copied into a new ObservableCollection, so later changes to the
            // caller's list do not show here.
            selectItemViewModel.ItemList = new ObservableCollection<string>(items);
            this.selectAction = selectAction;

            this.DataContext = selectItemViewModel;

            lb_select.SelectionChanged += Lb_select_SelectionChanged;
        }

        /// <summary>
        /// Any mouse press that bubbles up to root closes the view.
        /// </summary>
        private void Root_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void Lb_select_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The picked string is read from ItemList at the ListBox's SelectedIndex, so the
            // ListBox must list ItemList in the same order.
            selectAction?.Invoke(selectItemViewModel.ItemList[lb_select.SelectedIndex]);
            Close();
        }

        private void Btn_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SelectItemView_Loaded(object sender, RoutedEventArgs e)
        {
            TranIn(AnimUtil.Animation.AlphaIn);
            AnimUtil.AddTransformAble(view_content);
            new AnimUtil().MiniBottomAlphaIn(view_content);
        }

        private void Close()
        {
            new AnimUtil().MiniBottomAlphaOut(view_content, () =>
            {
                // The view is removed only after the slide-out finishes.
                MainViewModel.Instance.HideCustomView(this);
            });
        }
    }
}
