using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Caliburn.Micro;
using Dto;
using Service;

namespace MySchedular
{
    [Export(typeof(ResourceTabViewModel))]
    public class ResourceTabViewModel : PropertyChangedBase
    {
        private BindableCollection<ResourceInfoDto> _resources;
        private ResourceInfoDto _selectedResource;

        ResourceService resourceService = new ResourceService();

        public BindableCollection<ResourceInfoDto> EmployeeResources
        {
            get { return _resources; }
            set
            {
                _resources = value;
                NotifyOfPropertyChange(() => EmployeeResources);
            }
        }

        public ResourceInfoDto SelectedEmployeeResource
        {
            get { return _selectedResource; }
            set
            {
                _selectedResource = value;
                NotifyOfPropertyChange(() => SelectedEmployeeResource);
                NotifyOfPropertyChange(() => Status);
                NotifyOfPropertyChange(() => RateInfo);
                NotifyOfPropertyChange(() => WorkingHourInfo);
                // Derived properties read _selectedResource, so each must be re-raised here or the
                // view keeps showing the previous employee's values.
                NotifyOfPropertyChange(() => DisplayOrder);
            }
        }

        public string Status
        {
            get
            {
                return (_selectedResource != null) ? (_selectedResource.IsActive ? "ACTIVE" : "INACTIVE") : "";
            }
        }

        public string RateInfo
        {
            get
            {
                return (_selectedResource != null) ? "$" + _selectedResource.HourRate.ToString() + " " + _selectedResource.RateType : "";
            }
        }

        public string DisplayOrder
        {
            get
            {
                // DisplayOrder is zero-based in the DTO but shown one-based, so a stored 0 appears
                // as "1".
                return (_selectedResource != null) ? (_selectedResource.DisplayOrder + 1).ToString() : "";
            }
        }
        public string WorkingHourInfo
        {
            get
            {
                String outStr = "";
                if (_selectedResource != null)
                {
                    foreach (TimeSpanInfoDto hour in _selectedResource.WorkingHours)
                    {
                        // Each entry ends with CRLF, so the text has a trailing line break.
                        outStr += hour.Desc + "\r\n";
                    }
                }

                return outStr;
            }
        }

        public void DoCreate()
        {
            dynamic settings = new System.Dynamic.ExpandoObject();
            settings.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            ResourceEditViewModel resourceDialog = new ResourceEditViewModel();
            resourceDialog.PrepareData();
            ResourceInfoDto newRes = new ResourceInfoDto();


            // New employees default to Monday–Friday, 9:00–17:00, with no weekend entries.
            newRes.WorkingHours = new List<TimeSpanInfoDto>();
            newRes.WorkingHours.Add(new TimeSpanInfoDto(newRes.Id, DayOfWeek.Monday, 9, 0, 17, 0));
            newRes.WorkingHours.Add(new TimeSpanInfoDto(newRes.Id, DayOfWeek.Tuesday, 9, 0, 17, 0));
            newRes.WorkingHours.Add(new TimeSpanInfoDto(newRes.Id, DayOfWeek.Wednesday, 9, 0, 17, 0));
            newRes.WorkingHours.Add(new TimeSpanInfoDto(newRes.Id, DayOfWeek.Thursday, 9, 0, 17, 0));
            newRes.WorkingHours.Add(new TimeSpanInfoDto(newRes.Id, DayOfWeek.Friday, 9, 0, 17, 0));

            resourceDialog.EmployeeResource = newRes;
            resourceDialog.IsAdding = true;

            Common.AppContext.Instance.windowManager.ShowDialog(resourceDialog, null, settings);

            // The list is reloaded only when the dialog was saved, and the employee's Id is read
            // after the dialog closes.
            if (resourceDialog.Saved)
                RefreshData(resourceDialog.EmployeeResource.Id);
        }

        public void DoEdit()
        {
            dynamic settings = new System.Dynamic.ExpandoObject();
            settings.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            ResourceEditViewModel resourceDialog = new ResourceEditViewModel();
            resourceDialog.PrepareData();
            // Requires a selected employee.
            resourceDialog.EmployeeResource = resourceService.findResourceById(SelectedEmployeeResource.Id);
            Common.AppContext.Instance.windowManager.ShowDialog(resourceDialog, null, settings);
            if (resourceDialog.Saved)
                RefreshData(SelectedEmployeeResource.Id);
        }

        public void RefreshData(String id)
        {
            String selectedId = id;
            // A null id keeps the current selection across the reload.
            if (selectedId == null && _selectedResource != null)
                selectedId = _selectedResource.Id;

            BindableCollection<ResourceInfoDto> outcol = new BindableCollection<ResourceInfoDto>();
            IList<ResourceInfoDto> resourceInfos = resourceService.getAllResources();
            foreach (ResourceInfoDto resInfo in resourceInfos)
            {
                outcol.Add(resInfo);
            }

            int selectedInd = -1;
            for (int i = 0; i < outcol.Count; i++)
            {
                if (outcol[i].Id.Equals(selectedId))
                {
                    selectedInd = i;
                    break;
                }
            }

            // If the id is not found, the first employee is selected instead; an empty list leaves
            // the selection null.
            if (selectedInd < 0 && outcol.Count > 0)
                selectedInd = 0;

            // The list is replaced before the selection is set, so the selected item is already in
            // the bound collection when the selection change is raised.
            EmployeeResources = outcol;
            SelectedEmployeeResource = selectedInd >= 0 ? outcol[selectedInd] : null;
        }

        public void DoMoveUp()
        {
            // Requires a selected employee.
            resourceService.MoveUpResource(_selectedResource.Id);
            // Reselecting by Id makes the selection follow the moved employee to its new position.
            RefreshData(_selectedResource.Id);
        }
        public void DoMoveDown()
        {
            resourceService.MoveDownResource(_selectedResource.Id);
            RefreshData(_selectedResource.Id);
        }

    }
}
