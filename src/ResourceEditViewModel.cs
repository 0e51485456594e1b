using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Caliburn.Micro;
using System.Windows.Input;
using System.Windows;
using System.Dynamic;
using Service;
using Dto;
using Common.Util;
using Common;
using MySchedular.Common;
using AppContext = MySchedular.Common.AppContext;

namespace MySchedular
{
    [Export(typeof(ResourceEditViewModel))]
    public class ResourceEditViewModel : Screen
    {
        private string _displayName = "Add/Edit Resource";
        private BindableCollection<string> _titles;
        public bool Saved;
        public bool IsAdding;
        private BindableCollection<string> _rateTypes;
        private ResourceService resourceService = new ResourceService();
        private ResourceInfoDto _resource;
        private TimeSpanInfoDto _selectedTimespan;
        private BindableCollection<TimeSpanInfoDto> _timespans;

        public override string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public BindableCollection<string> Titles
        {
            get { return _titles; }
            set
            {
                _titles = value;
                NotifyOfPropertyChange(() => Titles);
            }
        }

        /// <summary>
        /// Caliburn binds the Titles combo's SelectedItem here by naming convention. A null Title
        /// is replaced with the first title, so PrepareData must supply at least one title and
        /// EmployeeResource must be set before this is read.
        /// </summary>
        public string SelectedTitle
        {
            get
            {
                if (EmployeeResource.Title == null)
                    EmployeeResource.Title = _titles[0];
                return EmployeeResource.Title;
            }
            set
            {
                if (_resource != null)
                    EmployeeResource.Title = value;
                NotifyOfPropertyChange(() => SelectedTitle);
            }
        }

        public BindableCollection<string> RateTypes
        {
            get { return _rateTypes; }
            set
            {
                _rateTypes = value;
                NotifyOfPropertyChange(() => RateTypes);
            }
        }

        public string SelectedRateType
        {
            get
            {
                // Same rule as SelectedTitle: a null RateType becomes the first entry, "HOURLY"
                // after PrepareData.
                if (EmployeeResource.RateType == null)
                    EmployeeResource.RateType = _rateTypes[0];
                return EmployeeResource.RateType;
            }
            set
            {
                if (_resource != null)
                    EmployeeResource.RateType = value;
                NotifyOfPropertyChange(() => SelectedRateType);
            }
        }

        public BindableCollection<TimeSpanInfoDto> Timespans
        {
            get { return _timespans; }
            set
            {
                _timespans = value;
                NotifyOfPropertyChange(() => Timespans);
            }
        }

        public TimeSpanInfoDto SelectedTimespan
        {
            get { return _selectedTimespan; }
            set
            {
                _selectedTimespan = value;
                NotifyOfPropertyChange(() => SelectedTimespan);
                NotifyOfPropertyChange(() => IsTsSelected);
            }
        }

        public ResourceInfoDto EmployeeResource
        {
            get { return _resource; }
            // The list works on its own copy of WorkingHours, which must be non-null. A null
            // resource gives an empty list. Title and rate type are raised again so the combos
            // show the new resource's values.
            set
            {
                _resource = value;
                BindableCollection<TimeSpanInfoDto> ts = new BindableCollection<TimeSpanInfoDto>();
                if (_resource != null)
                {
                    foreach (TimeSpanInfoDto s in _resource.WorkingHours)
                        ts.Add(s);
                }
                Timespans = ts;
                NotifyOfPropertyChange(() => EmployeeResource);
                NotifyOfPropertyChange(() => SelectedTitle);
                NotifyOfPropertyChange(() => SelectedRateType);
            }
        }

        public String IsReadOnly
        {
            get { 
                if(_resource!=null)
                     return false.ToString();
                 return true.ToString();
                }
        }

        /// <summary>
        /// Must run before the selection getters are read, since they index these lists. Titles
        /// split on commas without trimming, so "Dr, Nurse" yields "Dr" and " Nurse".
        /// </summary>
        public void PrepareData()
        {
            AppMainService s = new AppMainService();
            AppCfgDto ac = s.getAppCfg();
            BindableCollection<string> ti = new BindableCollection<string>();
            if (!string.IsNullOrEmpty(ac.Titles))
            {
                foreach (string t in ac.Titles.Split(','))
                {
                    ti.Add(t);
                }
            }
            Titles = ti;
            BindableCollection<string> rt = new BindableCollection<string>();
            rt.Add("HOURLY");
            rt.Add("PERCENTAGE");
            RateTypes = rt;
        }

        public void RemoveTimeSpan()
        {
            if (_selectedTimespan != null)
            {
                // Selection moves to the entry that took the removed one's place, or to the new
                // last one. Removing index 2 of 3 selects index 1, and removing the only entry
                // gives -1 and clears it.
                int index= Timespans.IndexOf(_selectedTimespan);
                _timespans.Remove(_selectedTimespan);
                if (index >= Timespans.Count)
                    index=Timespans.Count - 1;
                SelectedTimespan = index < 0 ? null : Timespans.ElementAt(index);

                NotifyOfPropertyChange(() => Timespans);
                // Valid only while this model is shown in a ResourceEditView.
                ResourceEditView v = (ResourceEditView)GetView();
                v.DoSave.Focus();
            }
        }

        public void AddNewTimeSpan()
        {
            dynamic settings = new ExpandoObject();
            settings.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            WorkingHourEditViewModel vm = new WorkingHourEditViewModel();
            vm.PrepareData();
            // Needs EmployeeResource set. The entry joins the list only if the dialog was saved,
            // and is stored only by DoSave.
            vm.Timespan = new TimeSpanInfoDto();
            vm.Timespan.ResourceId = _resource.Id;

            AppContext.Instance.windowManager.ShowDialog(vm, null, settings);

            if (vm.Saved)
            {
                Timespans.Add(vm.Timespan);
                SelectedTimespan = vm.Timespan;
            }
        }

        public void EditTimeSpan()
        {
            dynamic settings = new ExpandoObject();
            settings.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            WorkingHourEditViewModel vm = new WorkingHourEditViewModel();
            vm.PrepareData();
            // The dialog edits a copy, so cancelling leaves the selected entry untouched.
            TimeSpanInfoDto tsi = new TimeSpanInfoDto();
            tsi.PopulateWith(SelectedTimespan);
            vm.Timespan = tsi;
            AppContext.Instance.windowManager.ShowDialog(vm, null, settings);

            if (vm.Saved)
            {
                SelectedTimespan.PopulateWith(vm.Timespan);
                BindableCollection<TimeSpanInfoDto> temp = _timespans;
                string id = _selectedTimespan.Id;
                // Re-assigning through null makes the ListBox rebind and redraw the entry changed
                // in place. Rebinding drops the selection, so it is found again by Id.
                Timespans = null;
                Timespans = temp;
                SelectedTimespan = findFromList(_timespans, id);
            }
        }

        /// <summary>
        /// Every entry's Id must be non-null. Returns the first match, or null.
        /// </summary>
        private TimeSpanInfoDto findFromList(BindableCollection<TimeSpanInfoDto> list, String id)
        {
            foreach (TimeSpanInfoDto t in list)
                if (t.Id.Equals(id))
                    return t;
            return null;
        }

        public bool IsTsSelected
        {
            get { return _selectedTimespan != null; }
        }

        public void DoSave()
        {
            if (IsAdding)
            {
                resourceService.createResource(EmployeeResource);
            }
            else
            {
                resourceService.updateResource(EmployeeResource);
            }
            //to save timespans
            BindableCollection<TimeSpanInfoDto> ts = Timespans;
            // Runs after the resource itself is saved. All stored hours are deleted, then each
            // entry is added as a fresh copy, so an empty list leaves none.
            resourceService.deleteWorkingHours(_resource.Id);
            foreach (TimeSpanInfoDto t in ts)
            {
                TimeSpanInfoDto myTS = new TimeSpanInfoDto();
                myTS.PopulateWith(t);
                resourceService.addWorkingHour(myTS);
            }
            Saved = true;
            TryClose();
        }

        public void DoCancel()
        {
            TryClose();
        }

        /// <summary>
        /// Escape leaves Saved false for the caller. Return saves from whichever control has focus.
        /// </summary>
        public void PreviewKeyUp(KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Escape))
            {
                DoCancel();
            }
            if (e.Key.Equals(Key.Return))
            {
                DoSave();
            }
        }
    }
}
