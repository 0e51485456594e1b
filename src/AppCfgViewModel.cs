using System.ComponentModel.Composition;
using System.Windows.Input;
using Caliburn.Micro;

namespace MySchedular
{
	[Export(typeof(AppCfgViewModel))]
    public class AppCfgViewModel : Screen
    {
		private BindableCollection<PropertyChangedBase> _cfgTabModels { get; set; }
		private string _displayName = "Settings";
		/// <summary>
		/// -1 means no tab is selected until a Select method runs.
		/// </summary>
		private int _selectedIndex = -1;

		public override string DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}

		public BindableCollection<PropertyChangedBase> CfgTabModels
		{
			get { return _cfgTabModels; }
			set
			{
				_cfgTabModels = value;
				NotifyOfPropertyChange(() => CfgTabModels);
			}
		}

		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				_selectedIndex = value;
				NotifyOfPropertyChange(() => SelectedIndex);
			}
		}

		public void SelectAppCfg()
		{
			// These indexes must match the order of CfgTabModels: 0 application, 1 resource, 2
			// service, 3 other.
			SelectedIndex = 0;
		}

		public void SelectResourceCfg()
		{
			SelectedIndex = 1;
		}

		public void SelectServiceCfg()
		{
			SelectedIndex = 2;
		}

		public void SelectOtherCfg()
		{
			SelectedIndex = 3;
		}

		public void PreviewKeyUp(KeyEventArgs e)
		{
			// Escape closes the settings screen.
			if (e.Key.Equals(Key.Escape))
			{
				TryClose();
			}
		}
	}
}
