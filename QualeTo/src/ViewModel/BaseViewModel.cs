using QualeTo.Model;
using QualeTo.UserView;
using System.Windows;
using System.Windows.Threading;

namespace QualeTo.ViewModel
{
    /// <summary>
    /// Base of the view models whose view MainViewModel shows: it is told when its view is loaded
    /// and unloaded.
    /// </summary>
    public abstract class BaseViewModel : BaseModel
    {
        private TransitionsUserControl view;

        public virtual void Loaded(TransitionsUserControl userControl)
        {
            view = userControl;
        }

        public virtual void Unloaded()
        {
        }

        /// <summary>
        /// The dispatcher of the view, for work that comes from other threads.
        /// </summary>
        public Dispatcher GetDispatcher()
        {
            return view?.Dispatcher ?? Application.Current.Dispatcher;
        }
    }
}
