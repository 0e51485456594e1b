using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using RudiGrobler.Calendar.Common;
using RudiGrobler.Calendar.Util;
using RudiGrobler.Controls;
using Caliburn.Micro;
using MySchedular.Common;
using Service;
using MySchedular.Util;
using Dto;
using Microsoft.Win32;
using MySchedular.Report;
using Common.Util;
using System.Windows.Media;
using System.Windows.Forms;
using System.IO;
using Ionic.Zip;
using System.Security.AccessControl;
using global::Common;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;
using AppContext = MySchedular.Common.AppContext;

namespace MySchedular
{
    [Export(typeof(AppViewModel))]
    public class AppViewModel : Caliburn.Micro.Screen
    {
        #region Property

        private string _displayName = AppContext.Instance.ProductTitle;
        private AppMainService appService = new AppMainService();
        private ApptService apptService = new ApptService();
        private ResourceService resourceService = new ResourceService();
        private MyServService servService = new MyServService();

        private RudiGrobler.Controls.Calendar calendar;
        
        //Appointment collection
        private Columns columns = new Columns();
        private Appointments appts = new Appointments();

        private DateTime? selectedDate = null;

        #endregion

        #region Constructor

        public AppViewModel()
        {
            // Registers this instance in AppContext every time the screen is activated.
            base.Activated += OnLoad;
        }

        private void OnLoad(object sender, ActivationEventArgs e)
        {
            AppContext.Instance.appViewModel = this;
        }

        protected override void OnInitialize()
        {
            // The calendar must be captured before the Activated handler runs, since that handler
            // sets SelectedDate and the refresh uses calendar. OnInitialize runs before Activated
            // is raised, so this handler also fires on the first activation.
            calendar = ((AppView)GetView(null)).calendar;
            base.Activated += AppViewModel_Activated;
        }

        private void AppViewModel_Activated(object sender, ActivationEventArgs e)
        {
            calendar.Columns = columns;
            calendar.Appointments = appts;
            // This runs on every activation, so coming back to this screen always jumps to the
            // current date and reloads everything.
            SelectedDate = DateTime.Now;
        }

        protected override void OnActivate()
        {
        }

        #endregion

        #region Member Property

        public DateTime? SelectedDate
        {
            get { return selectedDate; }
            set
            {
                // Store the value before refreshing, because RefreshColumns and RefreshItems read
                // selectedDate.Value. Callers must not assign null here.
                selectedDate = value;
                RefreshCalender();
                NotifyOfPropertyChange(() => DateDisplay);
                NotifyOfPropertyChange(() => SelectedDate);
                NotifyOfPropertyChange(() => TotalRecord);

            }
        }

        public string DateDisplay
        {
            get
            {
                if (selectedDate != null)
                {
                    return selectedDate.Value.ToLongDateString();
                }
                else
                {
                    return "";
                }
            }
        }

        public string LastBackupMsg
        {
            get
            {
                // "{0:F}" gives the full date and time in the current culture's pattern.
                if (AppContext.Instance.appCfg.LastBackupAt != null)
                {
                    return "Last backup at " + String.Format("{0:F}", AppContext.Instance.appCfg.LastBackupAt);
                }
                else
                {
                    return "Data Backup";
                }
            }
        }

        #endregion

        #region Method


        public void GotoToday()
        {
            SelectedDate = DateTime.Now;
        }

        public override string DisplayName
        {
            get
            {
                return _displayName;
            }
            set { _displayName = value; }
        }

        public void CreateAppt()
        {
            
        }

        public void DoSetting()
        {
            // Passed to the window manager so the dialog opens centred on the screen.
            dynamic settings = new System.Dynamic.ExpandoObject();
            settings.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            AppCfgViewModel appCfgVM = new AppCfgViewModel();
            
            BindableCollection<PropertyChangedBase> tabModels = new BindableCollection<PropertyChangedBase>();
            //App
            CfgTabViewModel cfgTabViewModel = new CfgTabViewModel();
            cfgTabViewModel.LoadCfg();
            tabModels.Add(cfgTabViewModel);

            //Employee
            ResourceTabViewModel resourceTabViewModel = new ResourceTabViewModel();
            resourceTabViewModel.RefreshData(null);
            // Preselect the first item so the tab opens with something selected; this is skipped
            // when the list is empty.
            if (resourceTabViewModel.EmployeeResources.Count > 0)
            {
                resourceTabViewModel.SelectedEmployeeResource = resourceTabViewModel.EmployeeResources[0];
            }
            tabModels.Add(resourceTabViewModel);

            //Service
            ServiceTabViewModel serviceTabViewModel = new ServiceTabViewModel();
            serviceTabViewModel.RefreshData(null);
            if (serviceTabViewModel.Services.Count > 0)
            {
                serviceTabViewModel.SelectedService = serviceTabViewModel.Services[0];
            }
            tabModels.Add(serviceTabViewModel);

            //Other Tabs
            OtherTabViewModel otherTabViewModel = new OtherTabViewModel();
            otherTabViewModel.LoadData();
            tabModels.Add(otherTabViewModel);

            //Start
            appCfgVM.CfgTabModels = tabModels;
            appCfgVM.SelectAppCfg();
            // Blocks until the settings dialog closes; the refresh afterwards applies any changed
            // settings.
            MySchedular.Common.AppContext.Instance.windowManager.ShowDialog(appCfgVM, null, settings);

            RefreshCalender();
        }

        public void DoBackup()
        {
            String filePath = AppContext.Instance.appCfg.BkPath;
            MessageBoxResult result;
            // A configured folder that no longer exists lets the user pick another one. OK clears
            // the path so the folder dialog opens; Cancel aborts the backup.
            if (!String.IsNullOrEmpty(filePath) && !Directory.Exists(filePath))
            {
                result = MessageBox.Show("Pre-defined backup folder doesn't exist: " + filePath + "\r\nDo you want to select another folder?",
                    "Error", MessageBoxButton.OKCancel, MessageBoxImage.Hand);
                if (result.Equals(MessageBoxResult.Cancel))
                {
                    return;
                }
                filePath = "";
            }
            //Openning folder dialog
            if (String.IsNullOrEmpty(filePath))
            {
                FolderBrowserDialog browseDialog = new FolderBrowserDialog();
                browseDialog.Description = "Save Backup To";
                DialogResult dr = browseDialog.ShowDialog();
                if (dr == DialogResult.Cancel)
                {
                    return;
                }
                filePath = browseDialog.SelectedPath;
            }
            //Data 
            String src = AppContext.Instance.CommonDataPath;
            SetAccessRule(filePath);

            //Disable realtime scheduler
            AppContext.Instance.RealTimeSchedular.Disable();

            //Destination file name
            DateTime now = DateTime.Now;
            // The name is a 14-digit local timestamp from year down to second, plus ".bak". Two
            // backups in the same second get the same name. Path.Combine has a single argument
            // here, so the separator is added by hand.
            String dataFile = Path.Combine(filePath + "\\" + String.Format("{0:yyyyMMddHHmmss}", now) + ".bak");
            //Creating zip
            ProgressWindow progressWindow = new ProgressWindow();

            BackgroundWorker bw = new BackgroundWorker();

            // define the event handlers
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(
            delegate(object o, DoWorkEventArgs args)
            {
                ZipFile zip = (ZipFile)args.Argument;
                zip.ProvisionalAlternateEncoding = System.Text.Encoding.UTF8;
                zip.Comment = "This zip was created at " + System.DateTime.Now.ToString("G");          
                zip.SaveProgress += new EventHandler<SaveProgressEventArgs>(delegate(object oz, SaveProgressEventArgs zipArgs)
                    {
                        // Closing the progress window cancels the save, and the worker reports it
                        // as cancelled.
                        zipArgs.Cancel = args.Cancel = bw.CancellationPending;
                        if (oz != null)
                        {
                            switch (zipArgs.EventType)
                            {
                                case ZipProgressEventType.Saving_Started:
                                    {
                                        break;
                                    }
                                case ZipProgressEventType.Saving_EntryBytesRead:
                                    {
                                        // Guards against dividing by zero when there are no
                                        // entries. Integer percent: 3 of 8 entries saved gives 300
                                        // / 8 = 37.
                                        if (zipArgs.EntriesTotal > 0)
                                        {
                                            // Called from the worker thread. ProgressChanged is
                                            // raised on the UI thread, so the progress bar can be
                                            // set there.
                                            bw.ReportProgress((100 * zipArgs.EntriesSaved) / zipArgs.EntriesTotal);
                                        }
                                        break;
                                    }
                                case ZipProgressEventType.Saving_Completed:
                                    {
                                        break;
                                    }
                            }
                        }
                    });

                // Adds the whole common data directory to the archive before saving.
                zip.AddDirectory(src);
                zip.Save(dataFile);
                // Disposed here, once the save has ended, and not while the worker still writes it.
                zip.Dispose();
            });

            bw.ProgressChanged += new ProgressChangedEventHandler(
            delegate(object o, ProgressChangedEventArgs args)
            {
                progressWindow.progressbar.Value = args.ProgressPercentage;
            });

            // Runs on the UI thread, so it can show message boxes and touch the window. Every
            // outcome (cancelled, failed, done) ends by re-enabling the real-time scheduler and
            // closing the progress window.
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
            delegate(object o, RunWorkerCompletedEventArgs args)
            {                
                if (args.Cancelled)
                {
                    MessageBox.Show("Backup data is cancelled.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else if (args.Error != null)
                {
                    MessageBox.Show(args.Error.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else
                {
                    MessageBox.Show("Data backup is saved to " + dataFile, "Data Backup", MessageBoxButton.OK, MessageBoxImage.Information);
                    AppMainService _appService = new AppMainService();
                    AppCfgDto appCfg = _appService.getAppCfg();
                    // `now` is taken before the worker starts, so the recorded backup time is the
                    // start of the backup, and it matches the file name. It is saved to the store
                    // and to the in-memory config, then the status text is refreshed.
                    appCfg.LastBackupAt = now;
                    _appService.updateAppCfg(appCfg);
                    AppContext.Instance.appCfg.LastBackupAt = now;
                    NotifyOfPropertyChange(() => LastBackupMsg);
                }

                //Enable realtime schedular
                AppContext.Instance.RealTimeSchedular.Enable();
                if (progressWindow.IsVisible)
                {
                    // The window may already be closed by the user, so only close it if it is
                    // still showing.
                    progressWindow.Close();
                }
                
            });
            // submit the work to the BW
            bw.RunWorkerAsync(new ZipFile());
            // ShowDialog blocks this thread until the window closes, whether the completed
            // handler or the user closes it. The worker keeps running meanwhile.
            progressWindow.ShowDialog();
            if (!progressWindow.IsVisible)
            {                    
                bw.CancelAsync();
            }
        }

        public void DoRestore()
        {
            AppUtil.OpenUrl("http://www.vendor.example/app/help#restoredata");
        }

        private void SetAccessRule(string directory)
        {
            // Get a DirectorySecurity object that represents the current security settings of a directory
            DirectorySecurity dirSecurity = Directory.GetAccessControl(directory);

            FileSystemAccessRule accessRule = new FileSystemAccessRule(
                    Environment.UserDomainName + "\\" + Environment.UserName,
                        FileSystemRights.FullControl,
                            AccessControlType.Allow
                            );

            dirSecurity.AddAccessRule(accessRule);
        }

        public void DoDailyDetailReport()
        {            
            WaitCursor.Show();
            ApptService reportApptService = new ApptService();
            //Report of the date
            DailyDetail report = new DailyDetail();
            // Needs a selected date. From and to are the same day, so the report covers one day's
            // appointments.
            report.ReportDate = selectedDate.Value;
            report.Appts = reportApptService.findAppts(report.ReportDate, report.ReportDate, null);
            String filePath = report.ToPdf();
            try
            {
                // Opens the PDF with the program associated with it. Win32Exception means no
                // association; FileNotFoundException means the file was not written.
                System.Diagnostics.Process.Start(filePath);
            }
            catch (Win32Exception)
            {
                MessageBox.Show("Fail to open file: " + filePath + "\r\nPdf reader not found.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            catch (FileNotFoundException)
            {
                MessageBox.Show("Fail to create file: " + filePath, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public void ShowHelp()
        {
            //Open url
            string url = "http://www.vendor.example/app/help";
            // A non-null result is an error message to show.
            string error = AppUtil.OpenUrl(url);
            if (error != null)
            {
                MessageBox.Show(error);
            }
        }

        public void ShowSupport()
        {
            //Open url
            string url = "http://www.vendor.example/app/support";
            string error = AppUtil.OpenUrl(url);
            if (error != null)
            {
                MessageBox.Show(error);
            }
        }

        public void ShowAbout()
        {
            dynamic settings = new System.Dynamic.ExpandoObject();
            settings.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            AboutViewModel aboutvm = new AboutViewModel();
            BindableCollection<String> products = new BindableCollection<string>();
            foreach (string s in AppContext.Instance.Products)
            {
                products.Add(s);
            }
            aboutvm.Products = products;
            MySchedular.Common.AppContext.Instance.windowManager.ShowDialog(aboutvm, null, settings);
        }

        #endregion

        #region Calendar Method

        public void RefreshCalender()
        {
            // Reloads the config from the store each time, replacing AppContext's copy. Any
            // in-memory setting not saved through appService is lost here.
            AppContext.Instance.appCfg = appService.getAppCfg();
            // Falls back to the current date when no date is selected.
            calendar.CurrentDate = (selectedDate != null) ? selectedDate.Value : DateTime.Now;
            calendar.ColumnWidth = AppContext.Instance.appCfg.ColumnWidth;
            calendar.HeaderHeight = AppContext.Instance.appCfg.HeaderHeight;
            calendar.RowHeight = AppContext.Instance.appCfg.RowHeight;
            calendar.TimeScale = TimeToScale(AppContext.Instance.appCfg.TimeScale);
            // The stored start and end hours are cast directly, so they must be valid HourOption
            // values.
            calendar.StartHour = (HourOption)AppContext.Instance.appCfg.CalenderStart;
            calendar.EndHour = (HourOption)AppContext.Instance.appCfg.CalenderEnd;
            calendar.PeakTimeslotBackground = new SolidColorBrush(AppContext.Instance.appCfg.PeakTimeColor.ToColor());
            calendar.OffPeakTimeslotBackground = new SolidColorBrush(AppContext.Instance.appCfg.OffPeakTimeColor.ToColor());
            // Columns are rebuilt before items so appointments have their resource columns. The
            // colour properties are notified because appCfg was just reloaded.
            RefreshColumns();
            RefreshItems();
            NotifyOfPropertyChange(() => ApptNewColor);
            NotifyOfPropertyChange(() => ApptCheckedInColor);
            NotifyOfPropertyChange(() => ApptBilledColor);
            NotifyOfPropertyChange(() => ApptPaidColor);
            NotifyOfPropertyChange(() => ApptCancelledColor);
            RefreshRecords();
        }

        public void RefreshColumns()
        {
            IList<ResourceInfoDto> resources = resourceService.getActiveResources();
            columns.Clear();
            foreach (ResourceInfoDto r in resources)
            {
                columns.Add(r.ResoruceToColumn(selectedDate.Value));
            }
        }

        public void RefreshItems()
        {
            IList<ApptDto> apptDto = apptService.findAppts(SelectedDate.Value, SelectedDate.Value, null);
            if (appts.Count > 0)
            {
                appts.Clear();
            }                       
            foreach (ApptDto a in apptDto)
            {
                //Show cancelled or not
                if (!a.Status.Equals(ApptStatus.Cancelled) || AppContext.Instance.appCfg.ShowCancelled)
                {
                    appts.Add(a.DtoToAppt());
                }
            }
        }

        /// <summary>
        /// Maps the stored minutes to the calendar scale. Only 5, 10, 15, 30 and 60 are recognised;
        /// anything else, for example 20, falls back to 15.
        /// </summary>
        private CalendarTimeScale TimeToScale(int time)
        {
            CalendarTimeScale ret = CalendarTimeScale.__15;
            if (time == 5)
            {
                ret = CalendarTimeScale.__5;
            }
            else if (time == 10)
            {
                ret = CalendarTimeScale.__10;
            }
            else if (time == 15)
            {
                ret = CalendarTimeScale.__15;
            }
            else if (time == 30)
            {
                ret = CalendarTimeScale.__30;
            }
            else if (time == 60)
            {
                ret = CalendarTimeScale.__60;
            }
            return ret;
        }

        public void OnAddAppointment(RoutedEventArgs e)
        {
            //Create appointment
            CalendarTimeslotItem i = e.OriginalSource as CalendarTimeslotItem;
            if (i != null)
            {
                Appointment appt = new Appointment();
                appt.StartTime = i.StartTime;
                appt.EndTime = i.StartTime + TimeSpan.FromMinutes(30);

                ApptDto apptDto = new ApptDto();
                // The timeslot's column id is the resource id, because RefreshColumns builds one
                // column per active resource.
                apptDto.PriResourceId = i.ColumnId;
                apptDto.StartTime = i.StartTime;
                
                // Modal editor. After it closes, only this appointment is re-read, not the whole
                // day.
                ApptViewModel avm = OpenApptEditor(apptDto, true);

                refreshItem(avm.Appt.Id);
                RefreshRecords();
            }
        }

        public void OnOpenAppointment(RoutedEventArgs e)
        {
            CalendarAppointmentItem c = e.OriginalSource as CalendarAppointmentItem;
            // Only valid for events raised by an appointment item; any other source leaves c null.
            Appointment ca = c.Content as Appointment;
            ApptDto apptDto = apptService.getApptById(ca.Id);
            ApptViewModel avm = OpenApptEditor(apptDto, false);
            refreshItem(avm.Appt.Id);
            RefreshRecords();
        }

        public void OnEnterAppointment(RoutedEventArgs e)
        {
        }

        private void removeAppt(String apptId)
        {
            // Stop right after Remove: changing the collection inside foreach makes the next
            // MoveNext throw.
            foreach (Appointment a in appts)
            {
                if (a.Id.Equals(apptId))
                {
                    appts.Remove(a);
                    break;
                }
            }
        }

        private void refreshItem(String apptId)
        {
            ApptDto appt = apptService.getApptById(apptId);
            // A null lookup result leaves the list unchanged.
            if (appt != null)
            {
                // Remove, then re-add, so an edited appointment replaces its old copy instead of
                // appearing twice.
                removeAppt(appt.Id);
                // Same rule as RefreshItems: keep the appointment unless it is cancelled and
                // cancelled appointments are hidden.
                if ( (appt.Status.Equals(ApptStatus.Cancelled) && ShowCancelled) || !appt.Status.Equals(ApptStatus.Cancelled))
                {
                    appts.Add(appt.DtoToAppt());
                }
            }
        }

        public void RefreshRecords()
        {
            NotifyOfPropertyChange(() => TotalRecord);
        }

        public string TotalRecord
        {
            get
            {                
                if (appts != null)
                {
                    return appts.Count.ToString();
                }
                return "0";
            }
        }

        public string ConnectTo
        {
            get
            {
                return "Connected to: " + AppContext.Instance.DBFilePath;
            }
        }

        public string ApptNewColor
        {
            get
            {
                return AppContext.Instance.appCfg.ApptNewColor.ToColor().ToString();
            }
        }

        public string ApptCheckedInColor
        {
            get
            {
                return AppContext.Instance.appCfg.ApptCheckedInColor.ToColor().ToString();
            }
        }

        public string ApptBilledColor
        {
            get
            {
                return AppContext.Instance.appCfg.ApptBilledColor.ToColor().ToString();
            }
        }

        public string ApptPaidColor
        {
            get
            {
                return AppContext.Instance.appCfg.ApptPaidColor.ToColor().ToString();
            }
        }

        public string ApptCancelledColor
        {
            get
            {
                return AppContext.Instance.appCfg.ApptCanceledColor.ToColor().ToString();
            }
        }

        /// <summary>
        /// Writes both the in-memory config and the stored one. The stored write matters because
        /// RefreshCalender reloads appCfg from the service and would otherwise bring back the old
        /// value.
        /// </summary>
        public bool ShowCancelled
        {
            get
            {
                return AppContext.Instance.appCfg.ShowCancelled;
            }
            set
            {
                AppContext.Instance.appCfg.ShowCancelled = value;
                AppCfgDto dto = appService.getAppCfg();
                dto.ShowCancelled = value;
                appService.updateAppCfg(dto);
                RefreshItems();
                RefreshRecords();
            }
        }

        #endregion

        //Open appoinment editor
        private ApptViewModel OpenApptEditor(ApptDto appt, bool IsCreating)
        {
            // Builds the editor with fresh lists: all patients, but only active resources and
            // active services. Returns after the dialog closes, so callers can read the edited
            // Appt.
            dynamic settings = new System.Dynamic.ExpandoObject();
            settings.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            ApptViewModel avm = new ApptViewModel();
            //Patients
            BindableCollection<ClientDto> patients = new BindableCollection<ClientDto>();            

            ClientService clientService = new ClientService();
            IList<ClientDto> ps = clientService.GetAllPatients();
            foreach (ClientDto p in ps)
            {
                patients.Add(p);
            }
            avm.Patients = patients;

            //Employees
            BindableCollection<ResourceInfoDto> employeeResources = new BindableCollection<ResourceInfoDto>();
            IList<ResourceInfoDto> resources = resourceService.getActiveResources();
            foreach (ResourceInfoDto r in resources)
            {
                employeeResources.Add(r);
            }
            avm.EmployeeResources = employeeResources;

            //Services
            BindableCollection<ServiceDto> services = new BindableCollection<ServiceDto>();
            IList<ServiceDto> result = servService.findActiveServices();
            foreach (ServiceDto s in result)
            {
                services.Add(s);
            }
            avm.Services = services;
            avm.Appt = appt;
            avm.IsCreating = IsCreating;
            MySchedular.Common.AppContext.Instance.windowManager.ShowDialog(avm, null, settings);
            return avm;
        }

    }

}
