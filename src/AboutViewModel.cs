/*
 * Caliburn.Micro screen titled "About", exported through MEF so it can be composed by type.
 * Setting Products replaces the whole string list and raises a change notice, so bound views
 * redraw it.
 */
using System.ComponentModel.Composition;
using Caliburn.Micro;

namespace MySchedular
{
    [Export(typeof(AboutViewModel))]
    public class AboutViewModel : Screen
    {
        private string _displayName = "About";
        private BindableCollection<string> _products;

        public override string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public BindableCollection<string> Products
        {
            get { return _products; }
            set
            {
                _products = value;
                NotifyOfPropertyChange(() => Products);
            }
        }
    }
}
