using System;
using System.IO;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using Common;
using Common.Util;
using Dto;
using Microsoft.Win32;
using MySchedular.Report;
using Service;
using Xunit;
using AppContext = MySchedular.Common.AppContext;

namespace MySchedular.Tests
{
    /// <summary>
    /// One test a job of the program, through the view models and services its screens use.
    /// </summary>
    public class JobTests
    {
        private readonly ResourceService resources = new ResourceService();
        private readonly ApptService appts = new ApptService();

        /// <summary>
        /// Runs the loading screen's steps as its activation does and waits for the licence check.
        /// </summary>
        private class StartedLoading : LoadingViewModel
        {
            // The window manager's windows cannot load under Mono; the loading steps do not use it.
            public StartedLoading(string waitFor = "ExpireInfo") : base(null)
            {
                var verified = new ManualResetEventSlim();
                PropertyChanged += (s, e) => { if (e.PropertyName == waitFor) verified.Set(); };
                OnActivate();
                Assert.True(verified.Wait(TimeSpan.FromSeconds(60)));
            }
        }

        private ResourceInfoDto AddResource(string firstName, bool active, params TimeSpanInfoDto[] hours)
        {
            var res = new ResourceInfoDto { FirstName = firstName, LastName = "Test", IsActive = active, Title = "Doctor", RateType = "HOURLY", HourRate = 40 };
            resources.createResource(res);
            foreach (var h in hours)
            {
                h.ResourceId = res.Id;
                resources.addWorkingHour(h);
            }
            return res;
        }

        private ApptDto AddAppt(DateTime start, ApptStatus status, double fee = 50)
        {
            var appt = new ApptDto { StartTime = start, EndTime = start.AddMinutes(30), Status = status, Fee = fee, ClientName = "Ann Lee", AppNo = "000" };
            appts.createAppt(appt);
            return appt;
        }

        [Fact]
        public void Start_FirstRunGivesThirtyDayTrial_ExpiredTrialHidesContinue_AFailedLoadShowsItsError()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + AppContext.Instance.ProductName, false);
            // Seeded beforehand: under the test host, the start's own "pre" folder beside the exe is
            // the host's, not the program's.
            DataFolder.UseSeeded();
            AppContext.Instance.appCfg = null;

            var first = new StartedLoading();

            Assert.Equal(15, AppContext.Instance.appCfg.TimeScale);
            Assert.True(first.IsNotLicensed);
            Assert.Contains("expire in 30 days", first.ExpireInfo);
            Assert.Equal("Visible", first.ContinueBtnVisible);

            new AppMainService().updateReg(new RegDto { Trial = AppUtil.CreateTrialKey(-1) });
            var later = new StartedLoading();

            Assert.Contains("already expired", later.ExpireInfo);
            Assert.Equal("Hidden", later.ContinueBtnVisible);

            // The data folder cannot be made under a file.
            AppContext.Instance.CommonAppRoot = Path.Combine(AppContext.Instance.DBFilePath, "root");
            var failed = new StartedLoading("LoadingMsg");

            Assert.NotEmpty(failed.LoadingMsg);
            Assert.Equal("Hidden", failed.ContinueBtnVisible);
        }

        [Fact]
        public void Register_MadeUpKeyIsRefusedAsTrial()
        {
            Assert.Equal(MyProduct.TRIAL, AppUtil.ValidateProductKey("ABCD-1234-EFGH-5678"));
        }

        [Fact]
        public void DayCalendar_ActiveEmployeesInOrderWithTheDaysHours_AndTheDaysAppointments()
        {
            DataFolder.UseSeeded();
            var monday = new DateTime(2026, 12, 14);
            var ann = AddResource("Ann", true, new TimeSpanInfoDto(null, DayOfWeek.Monday, 9, 0, 17, 0), new TimeSpanInfoDto(null, DayOfWeek.Tuesday, 8, 0, 12, 0));
            AddResource("Ben", false);
            var cal = AddResource("Cal", true);
            var late = AddAppt(monday.AddHours(15), ApptStatus.Booked);
            var cancelled = AddAppt(monday.AddHours(9), ApptStatus.Cancelled);
            AddAppt(monday.AddDays(1).AddHours(9), ApptStatus.Booked);

            var columns = resources.getActiveResources();

            Assert.Equal(new[] { ann.Id, cal.Id }, columns.Select(r => r.Id));
            var hours = columns[0].getWorkingHoursByDate(monday).Single();
            Assert.Equal(new[] { 9, 0, 17, 0 }, new[] { hours.StartHour, hours.StartMinute, hours.EndHour, hours.EndMinute });
            Assert.Equal(new[] { cancelled.Id, late.Id }, appts.findAppts(monday, monday, null).Select(a => a.Id));
        }

        [Fact]
        public void Booking_FirstServiceSetsEndAndFee_AndTheSavedAppointmentReadsBackWhole()
        {
            DataFolder.UseSeeded();
            var res = AddResource("Ann", true);
            var patient = new ClientDto { FirstName = "Bo", LastName = "Li" };
            var massage = new ServiceDto { Id = "s1", Name = "Massage", Duration = 45, Fee = 80 };
            var avm = new ApptViewModel
            {
                Patients = new BindableCollection<ClientDto> { patient },
                EmployeeResources = new BindableCollection<ResourceInfoDto> { res },
                Services = new BindableCollection<ServiceDto> { massage, new ServiceDto { Id = "s2", Duration = 30, Fee = 50 } },
                IsCreating = true
            };
            var start = new DateTime(2026, 12, 14, 9, 0, 0);

            avm.Appt = new ApptDto { PriResourceId = res.Id, StartTime = start };

            Assert.Same(massage, avm.SelectedService);
            Assert.Same(res, avm.SelectedEmployeeResource);
            Assert.Equal(start.AddMinutes(45), avm.EndTime);
            Assert.Equal(80, avm.Fee);
            Assert.Equal("45", avm.Duration);
            Assert.False(avm.IsApptCanCheckIn);

            var appt = avm.Appt;
            appt.ClientId = patient.Id;
            appt.ClientName = patient.FullName;
            appt.ServiceName = massage.Name;
            appt.AppNo = "000";
            appt.Remark = "first visit";
            appts.createAppt(appt);
            var stored = appts.getApptById(appt.Id);

            Assert.Equal(
                new object[] { appt.AppNo, appt.ClientId, "Bo Li", res.Id, "s1", "Massage", start, start.AddMinutes(45), 80.0, ApptStatus.Booked, "first visit" },
                new object[] { stored.AppNo, stored.ClientId, stored.ClientName, stored.PriResourceId, stored.ServiceId, stored.ServiceName, stored.StartTime, stored.EndTime, stored.Fee, stored.Status, stored.Remark });
            Assert.True(appts.apptExist(appt.Id));
        }

        [Fact]
        public void OpenAppointment_KeepsItsOwnFee_AndCancelAndReopenChangeTheStoredStatus()
        {
            DataFolder.UseSeeded();
            var start = new DateTime(2026, 12, 14, 10, 0, 0);
            var appt = new ApptDto { ServiceId = "s1", StartTime = start, EndTime = start.AddMinutes(20), Fee = 65 };
            appts.createAppt(appt);
            var avm = new ApptViewModel
            {
                Patients = new BindableCollection<ClientDto>(),
                EmployeeResources = new BindableCollection<ResourceInfoDto>(),
                Services = new BindableCollection<ServiceDto> { new ServiceDto { Id = "s0", Duration = 60, Fee = 99 }, new ServiceDto { Id = "s1", Duration = 45, Fee = 80 } }
            };

            avm.Appt = appts.getApptById(appt.Id);

            Assert.Equal("s1", avm.SelectedService.Id);
            Assert.Equal(65, avm.Fee);
            Assert.Equal(start.AddMinutes(20), avm.EndTime);
            Assert.True(avm.IsApptCanBeCancel);

            avm.Appt.Status = ApptStatus.Cancelled;
            appts.updateAppt(avm.Appt);
            Assert.Equal(ApptStatus.Cancelled, appts.getApptById(appt.Id).Status);

            avm.Appt = appts.getApptById(appt.Id);
            Assert.True(avm.IsApptCanReOpen);
            avm.Appt.Status = ApptStatus.Booked;
            appts.updateAppt(avm.Appt);
            Assert.Equal(ApptStatus.Booked, appts.getApptById(appt.Id).Status);
        }

        [Fact]
        public void Patient_CreatedFromTheEditorIsListedWithAPatientNumber_AndAnEditKeepsIt()
        {
            DataFolder.UseSeeded();
            var clients = new ClientService();
            var create = new PatientEditViewModel { Patient = new ClientDto { FirstName = "Eve", LastName = "Ng", City = "Oslo" }, EditingClient = false };
            create.SelectedGender = "Female";

            create.DoSave();

            var listed = clients.GetAllPatients().Single();
            Assert.Equal(new object[] { create.Patient.Id, "Eve Ng", Gender.Female, "Oslo" }, new object[] { listed.Id, listed.FullName, listed.Gender, listed.City });
            Assert.True(create.Saved);
            Assert.True(listed.PatientNo > 0);

            var edit = new PatientEditViewModel { Patient = clients.FindPatientById(listed.Id), EditingClient = true };
            edit.Patient.HomePhone = "555-0101";
            edit.DoSave();

            var stored = clients.FindPatientById(listed.Id);
            Assert.Equal("555-0101", stored.HomePhone);
            Assert.Equal(listed.PatientNo, stored.PatientNo);
            Assert.True(stored.IsActive);
        }

        [Fact]
        public void ApplicationSettings_AChangedRowReadsBackWhole()
        {
            DataFolder.UseSeeded();
            var service = new AppMainService();
            var cfg = service.getAppCfg();
            var backupAt = new DateTime(2026, 12, 1, 18, 30, 5);
            MyColor newColor = cfg.ApptCanceledColor, headerColor = cfg.PeakTimeColor;
            cfg.ApptNewColor = newColor;
            cfg.HeaderBkColor = headerColor;
            cfg.TimeScale = 30;
            cfg.CalenderStart = 510;
            cfg.CalenderEnd = 1350;
            cfg.ColumnWidth = 240;
            cfg.HeaderHeight = 60;
            cfg.RowHeight = 30;
            cfg.BkPath = "/backups";
            cfg.LastBackupAt = backupAt;
            cfg.ShowCancelled = true;

            service.updateAppCfg(cfg);
            var stored = service.getAppCfg();

            Assert.Equal(
                new object[] { newColor.Argb, headerColor.Argb, cfg.PeakTimeColor.Argb, 30, 510, 1350, 240, 60, 30, "/backups", backupAt, true },
                new object[] { stored.ApptNewColor.Argb, stored.HeaderBkColor.Argb, stored.PeakTimeColor.Argb, stored.TimeScale, stored.CalenderStart, stored.CalenderEnd, stored.ColumnWidth, stored.HeaderHeight, stored.RowHeight, stored.BkPath, stored.LastBackupAt, stored.ShowCancelled });
        }

        [Fact]
        public void Resources_TabSelectsByIdAndReorders_AndTheEditorReplacesTheWorkingHours()
        {
            DataFolder.UseSeeded();
            var ann = AddResource("Ann", true, new TimeSpanInfoDto(null, DayOfWeek.Monday, 9, 0, 17, 0));
            var ben = AddResource("Ben", true);
            var tab = new ResourceTabViewModel();

            tab.RefreshData(ben.Id);
            Assert.Equal(ben.Id, tab.SelectedEmployeeResource.Id);
            Assert.Equal("2", tab.DisplayOrder);

            tab.DoMoveUp();
            Assert.Equal(new[] { ben.Id, ann.Id }, tab.EmployeeResources.Select(r => r.Id));
            Assert.Equal(ben.Id, tab.SelectedEmployeeResource.Id);
            tab.DoMoveDown();
            Assert.Equal(new[] { ann.Id, ben.Id }, tab.EmployeeResources.Select(r => r.Id));

            var editor = new ResourceEditViewModel();
            editor.PrepareData();
            editor.EmployeeResource = resources.findResourceById(ann.Id);
            editor.EmployeeResource.Email = "ann@clinic.test";
            editor.Timespans.Clear();
            editor.Timespans.Add(new TimeSpanInfoDto(ann.Id, DayOfWeek.Friday, 8, 30, 12, 0));
            editor.DoSave();

            var stored = resources.findResourceById(ann.Id);
            Assert.Equal("ann@clinic.test", stored.Email);
            Assert.Equal("Friday 08:30 - 12:00", stored.WorkingHours.Single().Desc);
        }

        [Fact]
        public void Services_EditorCreatesAndUpdates_AndInactiveOnesAreNotOfferedForBooking()
        {
            DataFolder.UseSeeded();
            var editor = new ServiceEditViewModel { MyService = new ServiceDto { Name = "Massage", Duration = 45, Fee = 80, IsActive = true }, IsCreating = true };
            editor.PrepareData();
            Assert.Equal(15, editor.Durations.First());

            editor.DoSave();
            var update = new ServiceEditViewModel { MyService = new MyServService().getServiceById(editor.MyService.Id) };
            update.MyService.Fee = 90;
            update.MyService.IsActive = false;
            update.DoSave();

            var stored = new MyServService().getServiceById(editor.MyService.Id);
            Assert.Equal(new object[] { "Massage", 45, 90.0, false }, new object[] { stored.Name, stored.Duration, stored.Fee, stored.IsActive });
            Assert.Single(new MyServService().findAllServices());
            Assert.Empty(new MyServService().findActiveServices());
        }

        [Fact]
        public void OtherTab_LoadsTheStoredLicenceKeyAndTitles()
        {
            DataFolder.UseSeeded();
            var service = new AppMainService();
            var cfg = service.getAppCfg();
            cfg.LicenseKey = "KEY-1";
            cfg.Titles = "Dr,Nurse";
            service.updateAppCfg(cfg);
            var tab = new OtherTabViewModel();

            tab.LoadData();

            Assert.Equal("KEY-1", tab.LicenseKey);
            Assert.Equal("Dr,Nurse", tab.ResourceTitle);
            Assert.True(tab.IsLicensed);
        }

        [Fact]
        public void About_ListsTheEditions()
        {
            Assert.Equal(new[] { "MySchedular TRIAL", "MySchedular Lite", "MySchedular Full" }, AppContext.Instance.Products);
        }

        [Fact]
        public void Report_WritesThePdfOfTheDay()
        {
            DataFolder.UseSeeded();
            var day = new DateTime(2026, 12, 14);
            AddAppt(day.AddHours(9), ApptStatus.Booked);
            var report = new DailyDetail { ReportDate = day, Appts = appts.findAppts(day, day, null) };

            string file = report.ToPdf();

            Assert.StartsWith("%PDF", File.ReadAllText(file));
        }
    }
}
