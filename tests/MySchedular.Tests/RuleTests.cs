using System;
using System.Linq;
using System.Reflection;
using Common;
using Common.Util;
using Dto;
using MySchedular.Report;
using Service;
using Xunit;

namespace MySchedular.Tests
{
    /// <summary>
    /// The rules the jobs rest on, at their edges.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void TrialDaysLeft_IsZeroForAnExpiredMissingOrUnreadableRecord()
        {
            Assert.Equal(1, AppUtil.TrialDaysLeft(AppUtil.CreateTrialKey(1)));
            Assert.Equal(0, AppUtil.TrialDaysLeft(AppUtil.CreateTrialKey(0)));
            Assert.Equal(0, AppUtil.TrialDaysLeft(AppUtil.CreateTrialKey(-5)));
            Assert.Equal(0, AppUtil.TrialDaysLeft(null));
            Assert.Equal(0, AppUtil.TrialDaysLeft("not a date"));
        }

        [Fact]
        public void Move_TheFirstCannotGoUpNorTheLastDown()
        {
            DataFolder.UseSeeded();
            var service = new ResourceService();
            var ann = new ResourceInfoDto { FirstName = "Ann" };
            var ben = new ResourceInfoDto { FirstName = "Ben" };
            service.createResource(ann);
            service.createResource(ben);

            service.MoveUpResource(ann.Id);
            service.MoveDownResource(ben.Id);

            Assert.Equal(new[] { ann.Id, ben.Id }, service.getAllResources().Select(r => r.Id));
            Assert.Equal(new[] { 0, 1 }, service.getAllResources().Select(r => r.DisplayOrder));
        }

        [Fact]
        public void StatusToColor_EachStatusHasItsOwnColour()
        {
            DataFolder.UseSeeded();
            var cfg = new AppMainService().getAppCfg();

            Assert.Equal(new[] { cfg.ApptNewColor, cfg.ApptCheckedInColor, cfg.ApptBilledColor, cfg.ApptPaidColor, cfg.ApptCanceledColor },
                new[] { ApptStatus.Booked, ApptStatus.CheckedIn, ApptStatus.Invoiced, ApptStatus.Discharge, ApptStatus.Cancelled }
                    .Select(s => cfg.StatusToColor(s)));
        }

        [Fact]
        public void WorkingHoursByDate_ADayWithoutHoursGivesNone()
        {
            var res = new ResourceInfoDto();
            res.WorkingHours.Add(new TimeSpanInfoDto(res.Id, DayOfWeek.Monday, 9, 0, 17, 0));

            Assert.Empty(res.getWorkingHoursByDate(new DateTime(2026, 12, 13)));
        }

        [Fact]
        public void FindAppts_TakesWholeDaysFromFirstToLast()
        {
            DataFolder.UseSeeded();
            var service = new ApptService();
            var monday = new DateTime(2026, 12, 14);
            foreach (var start in new[] { monday.AddMinutes(-1), monday, monday.AddDays(2).AddMinutes(-1), monday.AddDays(2) })
            {
                service.createAppt(new ApptDto { StartTime = start, EndTime = start.AddMinutes(15), AppNo = start.ToString("dd HH:mm") });
            }

            Assert.Equal(new[] { "14 00:00", "15 23:59" }, service.findAppts(monday.AddHours(12), monday.AddDays(1), null).Select(a => a.AppNo));
        }

        [Fact]
        public void Report_SaleLeavesCancelledAndWorkingOut()
        {
            DataFolder.UseSeeded();
            var day = new DateTime(2026, 12, 14, 9, 0, 0);
            var report = new DailyDetail
            {
                ReportDate = day,
                Appts = new[] { ApptStatus.Booked, ApptStatus.Cancelled, ApptStatus.WORKING }
                    .Select((s, i) => new ApptDto { Status = s, Fee = new[] { 50, 30, 20 }[i], StartTime = day, EndTime = day, AppNo = "000", ClientName = "Ann Lee" }).ToList()
            };

            report.ToPdf();
            // A second run counts the day again from nothing.
            report.ToPdf();

            // The totals are printed into the compressed PDF from these fields.
            Func<string, object> total = name => typeof(DailyDetail).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(report);
            Assert.Equal(100.0, total("preSale"));
            Assert.Equal(50.0, total("sale"));
        }
    }
}
