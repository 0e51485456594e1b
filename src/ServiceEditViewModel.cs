/*
 * Dialog screen for adding or editing one service. MyService and IsCreating have to be set, and
 * PrepareData called, before the view binds, since Durations starts out null. DoSave inserts or
 * updates through MyServService and marks Saved before closing. DoCancel closes with Saved still
 * false.
 */
using System.ComponentModel.Composition;
using Caliburn.Micro;
using Dto;
using Service;

namespace MySchedular
{
    [Export(typeof(ServiceEditViewModel))]
    public class ServiceEditViewModel : Screen
    {
        private string _displayName = "Add/Edit Service";
        private MyServService servService = new MyServService();
        private ServiceDto _service;
        private BindableCollection<int> _durations;
        public bool Saved;
        public bool IsCreating;

        public override string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public ServiceDto MyService
        {
            get { return _service; }
            set
            {
                _service = value;
                NotifyOfPropertyChange(() => MyService);
            }
        }

        public BindableCollection<int> Durations
        {
            get { return _durations; }
            set
            {
                _durations = value;
                NotifyOfPropertyChange(() => Durations);
            }
        }

        /// <summary>
        /// Offers durations in steps of the calendar's time scale, up to four hours, since a
        /// booking shorter than one step is refused.
        /// </summary>
        public void PrepareData()
        {
            // E.g. a TimeScale of 15 gives 15, 30, … 240, which is 16 choices; 25 gives 25 up to
            // 225, because 250 passes the limit.
            int step = new AppMainService().getAppCfg().TimeScale;
            BindableCollection<int> durations = new BindableCollection<int>();
            for (int minutes = step; minutes <= 240; minutes += step)
            {
                durations.Add(minutes);
            }
            Durations = durations;
        }

        public void DoSave()
        {
            // IsCreating alone picks INSERT or UPDATE. On create, a null Id is filled in by
            // createService, so MyService has an Id afterwards.
            if (IsCreating)
            {
                servService.createService(_service);
            }
            else
            {
                servService.updateService(_service);
            }
            // Set before TryClose, so code that reads Saved after the dialog closes sees it. Any
            // failure in the save above skips both lines.
            Saved = true;
            TryClose();
        }

        public void DoCancel()
        {
            TryClose();
        }
    }
}
