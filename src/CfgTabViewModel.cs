using Caliburn.Micro;
using Common;
using Common.Util;
using Dto;
using Service;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;

namespace MySchedular
{
    /// <summary>
    /// Holds the calendar settings as editable strings and ints. LoadCfg fills them from the stored
    /// configuration, and SaveCfg converts them and writes them back.
    /// </summary>
    [Export(typeof(CfgTabViewModel))]
    public class CfgTabViewModel : PropertyChangedBase
    {
        private AppMainService mainService = new AppMainService();
        private string _apptNewColor;
        private string _apptCheckedInColor;
        private string _apptBilledColor;
        private string _apptPaidColor;
        private string _apptCanceledColor;
        private string _apptHasBalanceColor;
        private string _peakTimeColor;
        private string _offPeakTimeColor;
        private string _BkPath;

        private BindableCollection<int> _timeScales;
        private int _selectedTimeScale;

        private BindableCollection<TimeItem> _startHours;       
        private TimeItem _selectedStartHour;

        private BindableCollection<TimeItem> _endHours;
        private TimeItem _selectedEndHour;

        private BindableCollection<int> _columnWidths;       
        private int _selectedColumnWidth;

        private BindableCollection<int> _headerHeights;
        private int _selectedHeaderHeight;

        private BindableCollection<int> _rowHeights;
        private int _selectedRowHeight;

        public string HeaderBkColor { get; set; }

        public BindableCollection<TimeItem> StartHours
        {
            get { return _startHours; }
            set
            {
                _startHours = value;
                NotifyOfPropertyChange(() => StartHours);
            }
        }

        public TimeItem SelectedStartHour
        {
            get { return _selectedStartHour; }
            set
            {
                _selectedStartHour = value;
                NotifyOfPropertyChange(() => SelectedStartHour);
            }
        }

        public BindableCollection<TimeItem> EndHours
        {
            get { return _endHours; }
            set
            {
                _endHours = value;
                NotifyOfPropertyChange(() => EndHours);
            }
        }

        public TimeItem SelectedEndHour
        {
            get { return _selectedEndHour; }
            set
            {
                _selectedEndHour = value;
                NotifyOfPropertyChange(() => SelectedEndHour);
            }
        }

       
        /// <summary>
        /// Unlike the list and selection properties, the colour setters raise no change
        /// notification.
        /// </summary>
        public string ApptNewColor
        {
            get { return _apptNewColor; }
            set
            {
                _apptNewColor = value;
            }
        }

        public string ApptCheckedInColor
        {
            get { return _apptCheckedInColor; }
            set
            {
                _apptCheckedInColor = value;
            }
        }

        public string ApptBilledColor
        {
            get { return _apptBilledColor; }
            set
            {
                _apptBilledColor = value;
            }
        }

        public string ApptPaidColor
        {
            get { return _apptPaidColor; }
            set { _apptPaidColor = value;}
        }

        public string ApptCanceledColor
        {
            get { return _apptCanceledColor; }
            set
            {
                _apptCanceledColor = value;
            }
        }

        public string ApptHasBalanceColor
        {
            get { return _apptHasBalanceColor; }
            set
            {
                _apptHasBalanceColor = value;
            }
        }

        public string PeakTimeColor
        {
            get { return _peakTimeColor; }
            set { _peakTimeColor = value; }
        }

        public string OffPeakTimeColor
        {
            get { return _offPeakTimeColor; }
            set { _offPeakTimeColor = value; }
        }

        public BindableCollection<int> ColumnWidths
        {
            get { return _columnWidths; }
            set
            {
                _columnWidths = value;
                NotifyOfPropertyChange(() => ColumnWidths);
            }
        }

        public int SelectedColumnWidth
        {
            get { return _selectedColumnWidth; }
            set
            {
                _selectedColumnWidth = value;
                NotifyOfPropertyChange(() => SelectedColumnWidth);
            }
        }

        public BindableCollection<int> TimeScales
        {
            get { return _timeScales; }
            set
            {
                _timeScales = value;
                NotifyOfPropertyChange(() => TimeScales);
            }
        }

        public int SelectedTimeScale
        {
            get { return _selectedTimeScale; }
            set
            {
                _selectedTimeScale = value;
                NotifyOfPropertyChange(() => SelectedTimeScale);
            }
        }

        public string BkPath
        {
            get { return _BkPath; }
            set
            {
                _BkPath = value;
                NotifyOfPropertyChange(() => BkPath);
            }
        }

        public void Browse()
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            // Cancelling the dialog leaves the current path as it was.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                this.BkPath = dialog.SelectedPath;
            }
        }

        private MyColor strToMyColor(string str)
        {
            // Accepts colour names or hex forms such as "#FF0000FF". An unparseable string throws
            // here, which stops SaveCfg before updateAppCfg is reached.
            System.Windows.Media.Color color = (Color) System.Windows.Media.ColorConverter.ConvertFromString(str);       
            MyColor myColor = new MyColor(color);
            return myColor;
        }

        public BindableCollection<int> HeaderHeights
        {
            get { return _headerHeights; }
            set
            {
                _headerHeights = value;
                NotifyOfPropertyChange(() => HeaderHeights);
            }
        }

        public int SelectedHeaderHeight
        {
            get { return _selectedHeaderHeight; }
            set
            {
                _selectedHeaderHeight = value;
                NotifyOfPropertyChange(() => SelectedHeaderHeight);
            }
        }

        public BindableCollection<int> RowHeights
        {
            get { return _rowHeights; }
            set
            {
                _rowHeights = value;
                NotifyOfPropertyChange(() => RowHeights);
            }
        }

        public int SelectedRowHeight
        {
            get { return _selectedRowHeight; }
            set
            {
                _selectedRowHeight = value;
                NotifyOfPropertyChange(() => SelectedRowHeight);
            }
        }

        public void SaveCfg()
        {
            AppMainService mainService = new AppMainService();           
            // Reads the stored configuration and overwrites only the fields below, so any other
            // fields already in it are written back unchanged.
            AppCfgDto defaultCfgDto = mainService.getAppCfg();

            defaultCfgDto.ApptBilledColor = this.strToMyColor(_apptBilledColor);
            defaultCfgDto.ApptCanceledColor = this.strToMyColor(_apptCanceledColor);
            defaultCfgDto.ApptCheckedInColor = this.strToMyColor(_apptCheckedInColor);
            defaultCfgDto.ApptNewColor = this.strToMyColor(_apptNewColor);
            defaultCfgDto.ApptPaidColor = this.strToMyColor(_apptPaidColor);
            defaultCfgDto.PeakTimeColor = this.strToMyColor(_peakTimeColor);
            defaultCfgDto.OffPeakTimeColor = this.strToMyColor(_offPeakTimeColor);
            defaultCfgDto.HeaderBkColor = this.strToMyColor(this.HeaderBkColor);
            defaultCfgDto.ColumnWidth = this.SelectedColumnWidth;
            // Both hour selections must be non-null here. A stored value that matched no slot
            // leaves them null, and this dereference then throws.
            defaultCfgDto.CalenderStart = this._selectedStartHour.Minutes;
            defaultCfgDto.CalenderEnd = this._selectedEndHour.Minutes;
            defaultCfgDto.BkPath = this.BkPath;
            defaultCfgDto.TimeScale = this.SelectedTimeScale;
            defaultCfgDto.HeaderHeight = this.SelectedHeaderHeight;
            defaultCfgDto.RowHeight = this.SelectedRowHeight;

            mainService.updateAppCfg(defaultCfgDto);
 
            System.Windows.MessageBox.Show("Setting is saved.", "Confirmation",
                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
        }

        /// <summary>
        /// A null colour loads as black. Otherwise this returns the "#AARRGGBB" text from
        /// Color.ToString, which strToMyColor parses back, so an unedited colour saves as the same
        /// value.
        /// </summary>
        private string myColorToStr(MyColor mc)
        {
            if (mc != null)
            {
                System.Windows.Media.Color color = mc.ToColor();
                return color.ToString();
            }
            else
            {
                return Colors.Black.ToString();
            }
        }

        /// <summary>
        /// CalenderStart and CalenderEnd are minutes after midnight, so a stored 510 selects the
        /// half past eight slot.
        /// </summary>
        public void LoadCfg()
        {
            AppMainService mainService = new AppMainService();
            AppCfgDto defaultCfgDto = mainService.getAppCfg();

            this.ApptBilledColor = this.myColorToStr(defaultCfgDto.ApptBilledColor);
            this.ApptCanceledColor = myColorToStr(defaultCfgDto.ApptCanceledColor);
            this.ApptCheckedInColor = this.myColorToStr(defaultCfgDto.ApptCheckedInColor);
            this.ApptNewColor = this.myColorToStr(defaultCfgDto.ApptNewColor);
            this.ApptPaidColor = this.myColorToStr(defaultCfgDto.ApptPaidColor);
            this.PeakTimeColor = this.myColorToStr(defaultCfgDto.PeakTimeColor);
            this.OffPeakTimeColor = this.myColorToStr(defaultCfgDto.OffPeakTimeColor);
            this.HeaderBkColor = this.myColorToStr(defaultCfgDto.HeaderBkColor);
            this.BkPath = defaultCfgDto.BkPath;

            BindableCollection<int> widths = new BindableCollection<int>();
            widths.Add(80);
            widths.Add(100);
            widths.Add(120);
            widths.Add(140);
            widths.Add(160);
            widths.Add(180);
            widths.Add(200);
            widths.Add(240);
            widths.Add(280);
            widths.Add(360);
           
            this.ColumnWidths = widths;
            // The stored value is selected even when it is not one of the widths above, and
            // SaveCfg writes it back as it is.
            this.SelectedColumnWidth = defaultCfgDto.ColumnWidth;

            BindableCollection<int> scales = new BindableCollection<int>();
            scales.Add(5);
            scales.Add(10);
            scales.Add(15);
            scales.Add(30);
            scales.Add(60);
          
            this.TimeScales = scales;
            this.SelectedTimeScale = defaultCfgDto.TimeScale;

             BindableCollection<TimeItem> hours = new BindableCollection<TimeItem>();
             // Slots run from midnight (0) to 1410 minutes in 30-minute steps, giving 48 items. A
             // stored start or end value outside these slots selects nothing.
             for (int m = 0; m < (24 * 60); m = m + 30)
             {
                 hours.Add(new TimeItem{ Minutes = m, Display = DateUtil.MinuteToStr(m)});
             }
            
            this.StartHours = hours;
            this.SelectedStartHour = this.getByMinute(defaultCfgDto.CalenderStart);
            
            // Sharing the start list means getByMinute's result is also an element of EndHours. A
            // separate list here would need its own lookup.
            this.EndHours =hours;
            this.SelectedEndHour = this.getByMinute(defaultCfgDto.CalenderEnd);

            BindableCollection<int> hHeights = new BindableCollection<int>();
            hHeights.Add(20);
            hHeights.Add(30);
            hHeights.Add(40);
            hHeights.Add(50);
            hHeights.Add(60);

            this.HeaderHeights = hHeights;
            this.SelectedHeaderHeight = defaultCfgDto.HeaderHeight;

            BindableCollection<int> rHeights = new BindableCollection<int>();
            rHeights.Add(20);
            rHeights.Add(30);
            rHeights.Add(40);
            rHeights.Add(50);
            rHeights.Add(60);

            this.RowHeights = rHeights;
            this.SelectedRowHeight = defaultCfgDto.RowHeight;

        }

        /// <summary>
        /// Searches only the start list. The end selection also resolves because LoadCfg gives
        /// EndHours the same collection instance. Returns null when no slot has that minute value.
        /// </summary>
        private TimeItem getByMinute(int minute)
        {
            foreach (var item in this._startHours)
            {
                if (item.Minutes == minute)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
