using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using MySchedular.Common;
using Dto;
using Service;
namespace MySchedular {
    /// <summary>
    /// View model behind the services tab, exported to MEF under its own type.
    /// </summary>
    [Export(typeof(ServiceTabViewModel))]
    public class ServiceTabViewModel : PropertyChangedBase
    {
        MyServService servService = new MyServService(); //dependency

        private BindableCollection<ServiceDto> _services;
        private ServiceDto _selectedService;

        public BindableCollection<ServiceDto> Services {
            get { return _services; }
            set {
                _services = value;
                NotifyOfPropertyChange(() => Services);
            }
        }

        public ServiceDto SelectedService {
            get { return _selectedService; }
            set {
                _selectedService = value;
                NotifyOfPropertyChange(() => SelectedService);
                // Status is derived from the selection, so it must be re-announced here or the
                // status label would stay stale.
                NotifyOfPropertyChange(() => Status);
            }
        }

        public string Status
        {
            get
            {
                if (_selectedService == null)
                {
                    return "";
                }
                // Any IsActive value other than true reads as INACTIVE.
                return _selectedService.IsActive == true ? "ACTIVE" : "INACTIVE";
            }
        }

        public void DoCreate()
        {
            dynamic settings = new ExpandoObject();
            settings.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ServiceEditViewModel vm = new ServiceEditViewModel();
            vm.PrepareData();
            vm.MyService = new ServiceDto();
            vm.IsCreating = true;
            AppContext.Instance.windowManager.ShowDialog(vm, null, settings);
            if (vm.Saved)
            {
                // The Id is read after the dialog closes; if it is still null, RefreshData keeps
                // the previous selection.
                this.RefreshData(vm.MyService.Id);
            }
        }

        /// <summary>
        /// A service must be selected before this runs.
        /// </summary>
        public void DoEdit()
        {
            dynamic settings = new ExpandoObject();
            settings.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ServiceEditViewModel vm = new ServiceEditViewModel();
            vm.PrepareData();
            vm.MyService = servService.getServiceById(this.SelectedService.Id);
            AppContext.Instance.windowManager.ShowDialog(vm, null, settings);
            if (vm.Saved)
            {
                this.RefreshData(this.SelectedService.Id);
            }

        }
        /// <summary>
        /// Reloads the list and reselects by id. A null id keeps the current selection, an unknown
        /// id falls back to the first item, and an empty list leaves nothing selected.
        /// </summary>
        public void RefreshData(string id)
        {
            int selectIndex = -1;
            string selectId = id;
            if (selectId == null && _selectedService != null)
            {
                selectId = _selectedService.Id;
            }
            var rs = new BindableCollection<ServiceDto>();
            IList<ServiceDto> list = servService.findAllServices();
            foreach (ServiceDto d in list)
            {
                rs.Add(d);
            }

            for (int i = 0; i < rs.Count; i++)
            {
                // Every listed service needs a non-null Id here.
                if (rs[i].Id.Equals(selectId))
                {
                    selectIndex = i;
                    break;
                }
            }
            if (selectIndex < 0 && rs.Count > 0) { selectIndex = 0; }
            // The list is replaced before the selection, so the selected item is already in the
            // bound collection.
            this.Services = rs;
            this.SelectedService = selectIndex >= 0 ? rs[selectIndex] : null;
        }

    }
}
