using QualeTo.Core;
using QualeTo.Model;
using QualeTo.UserView;
using QualeTo.UserView.Tips;
using QualeTo.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace QualeTo.ViewModel
{
    /// <summary>
    /// The content of the main window: the page shown, and the views shown over it (pickers,
    /// input views, tips and toasts).
    /// </summary>
    public class MainViewModel : BaseModel
    {
        public enum ToastType
        {
            Info,
            Success,
            Error
        }

        public static MainViewModel Instance { get; } = new MainViewModel();

        /// <summary>
        /// The pages left for a newer one, which BackCommand returns to.
        /// </summary>
        private readonly Stack<TransitionsUserControl> pages = new Stack<TransitionsUserControl>();

        private readonly Dictionary<UserControl, Action> hiddenActions = new Dictionary<UserControl, Action>();

        private TransitionsUserControl _CurrentView;
        public TransitionsUserControl CurrentView
        {
            get { return _CurrentView; }
            set { Set(ref _CurrentView, value); }
        }

        public ObservableCollection<UserControl> CustomViews { get; } = new ObservableCollection<UserControl>();

        public ICommand BackCommand { get; }

        private MainViewModel()
        {
            BackCommand = new RelayCommand(() =>
            {
                if (pages.Count > 0) CurrentView = pages.Pop();
            });
        }

        /// <summary>
        /// Shows the page of the view model: the view of the same name in its assembly, View for
        /// ViewModel, as SelmeDor.View.HomeView for SelmeDor.ViewModel.HomeViewModel. The view model
        /// is its data context and hears when it is loaded and unloaded.
        /// </summary>
        public void StartView(BaseViewModel viewModel)
        {
            Type type = viewModel.GetType();
            string name = type.FullName.Replace(".ViewModel.", ".View.").Replace("ViewModel", "View");
            var view = (TransitionsUserControl)Activator.CreateInstance(type.Assembly.GetType(name, true));
            view.DataContext = viewModel;
            view.Loaded += (s, e) => viewModel.Loaded(view);
            view.Unloaded += (s, e) => viewModel.Unloaded();
            if (CurrentView != null) pages.Push(CurrentView);
            CurrentView = view;
        }

        /// <summary>
        /// Shows a view over the page until HideCustomView, which then runs hidden.
        /// </summary>
        public void ShowCustomView(UserControl view, Action hidden = null)
        {
            hiddenActions[view] = hidden;
            CustomViews.Add(view);
        }

        public void HideCustomView(UserControl view)
        {
            CustomViews.Remove(view);
            if (hiddenActions.TryGetValue(view, out Action hidden))
            {
                hiddenActions.Remove(view);
                hidden?.Invoke();
            }
        }

        /// <summary>
        /// Shows the message for two seconds.
        /// </summary>
        public void ShowToast(string msg, ToastType type)
        {
            var toast = new ToastView(msg, type);
            CustomViews.Add(toast);
            AsyncUtil.DelayRun(() => toast.Dispatcher.BeginInvoke(new Action(() => CustomViews.Remove(toast))), 2000);
        }

        /// <summary>
        /// Shows the tip until its button is clicked, then runs confirm.
        /// </summary>
        public void ShowTip(string tip, Action confirm)
        {
            ShowCustomView(TipDialog.GetInstance(tip, dialog => HideCustomView(dialog)), confirm);
        }
    }
}
