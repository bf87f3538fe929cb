using System.Collections.ObjectModel;

namespace QualeTo.ViewModel
{
    public class SelectItemViewModel : BaseViewModel
    {
        private ObservableCollection<string> _ItemList = new ObservableCollection<string>();
        public ObservableCollection<string> ItemList
        {
            get { return _ItemList; }
            set { Set(ref _ItemList, value); }
        }
    }
}
