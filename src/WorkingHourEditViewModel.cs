/*
 * Dialog screen for one working-hours entry, kept in Timespan. PrepareData fills the day, hour and
 * minute choices. Those lists are set without a change notice, so PrepareData has to run before
 * the view reads them. DoSave and DoCancel both just close the dialog, and only DoSave sets Saved.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Caliburn.Micro;
using Dto;

namespace MySchedular
{
    /// <summary>
    /// Edits one working-hours entry; the caller stores it when Saved.
    /// </summary>
    [Export(typeof(WorkingHourEditViewModel))]
    public class WorkingHourEditViewModel : Screen
    {
        private string _displayName = "Working Hours";
        private TimeSpanInfoDto _timespan;
        public bool Saved;

        public override string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public TimeSpanInfoDto Timespan
        {
            get { return _timespan; }
            set
            {
                _timespan = value;
                NotifyOfPropertyChange(() => Timespan);
            }
        }

        public BindableCollection<DayOfWeek> Days { get; private set; }

        public BindableCollection<int> Hours { get; private set; }

        public BindableCollection<int> Minutes { get; private set; }

        /// <summary>
        /// Minutes come in 5-minute steps, the calendar's finest time scale.
        /// </summary>
        public void PrepareData()
        {
            Days = new BindableCollection<DayOfWeek>();
            // Enum order, so the days run from Sunday to Saturday.
            foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
            {
                Days.Add(day);
            }
            Hours = new BindableCollection<int>();
            // Hours 0 to 23.
            foreach (int hour in Enumerable.Range(0, 24))
            {
                Hours.Add(hour);
            }
            Minutes = new BindableCollection<int>();
            // Gives 0, 5, … 55, which is 12 values. A stored minute that is not a multiple of 5
            // has no matching choice.
            for (int minute = 0; minute < 60; minute += 5)
            {
                Minutes.Add(minute);
            }
        }

        public void DoSave()
        {
            // Nothing is written to the database here; Saved only tells the caller whether to
            // store Timespan.
            Saved = true;
            TryClose();
        }

        public void DoCancel()
        {
            TryClose();
        }
    }
}
