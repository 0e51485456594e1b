using System;
using System.Windows;
using System.Dynamic;
using System.Linq;
using System.Resources;
using System.Reflection;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Input;
using Caliburn.Micro;
using Dto;
using Common;
using Service;
using MySchedular.Common;
using AppContext = MySchedular.Common.AppContext;

namespace MySchedular
{
	[Export(typeof(ApptViewModel))]
	public class ApptViewModel : Screen
	{
		#region Properties

		private string _displayName = "Create/Edit Appointment";
		private ApptDto appt;
		private BindableCollection<ResourceInfoDto> _resources;
		private ResourceInfoDto _selectedResource;
		private BindableCollection<ServiceDto> _services;
		private ServiceDto _selectedService;
		private DateTime apptDate;
		private BindableCollection<ClientDto> _patients;
		private ClientDto _selectedPatient;

		private ApptService apptService = new ApptService();

		public bool Saved = false;
		public bool IsCreating = false;

		public override string DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}
				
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
			}
		}

		public BindableCollection<ServiceDto> Services
		{
			get { return _services; }
			set
			{
				_services = value;
				NotifyOfPropertyChange(() => Services);
			}
		}

		public ServiceDto SelectedService
		{
			get { return _selectedService; }
			set
			{
				_selectedService = value;
				NotifyOfPropertyChange(() => SelectedService);

				// Runs only when the service actually changes. End becomes start plus the service
				// duration (09:00 + 45 min = 09:45) and the fee is taken from the service.
				// ServiceId is updated last, so reselecting the appointment's own service keeps
				// its stored end time and fee. Needs a non-null value and Appt already set.
				if (!_selectedService.Id.Equals(appt.ServiceId))
				{
					appt.EndTime = appt.StartTime.Add(new TimeSpan(0, _selectedService.Duration, 0));
					if (!_selectedService.Id.Equals(appt.ServiceId))
					{
						appt.Fee = _selectedService.Fee;
					}
					appt.ServiceId = _selectedService.Id;
				}
				
				NotifyOfPropertyChange(() => EndTime);
				NotifyOfPropertyChange(() => Duration);
				NotifyOfPropertyChange(() => Fee);
			}
		}

		public String Duration
		{
			// Whole minutes, rounded by Convert.ToInt32; 09:00 to 09:45 gives "45".
			get { return Convert.ToInt32((appt.EndTime - appt.StartTime).TotalMinutes).ToString(); }
		}

		public Double Fee
		{
			get 
			{
				// Returns 0 until Appt is set.
				if (appt != null)
				{
					return appt.Fee;
				}
				return 0;
			}
			set
			{
				appt.Fee = value;
			}		
		}

		public String ApptStatusDisplay
		{
			get
			{
				if (appt != null)
				{
					return appt.Status.ToString();
				}
				return "";
			}
		}

		public bool IsApptEditable
		{
			get
			{
				if (appt == null)
				{
					return false;
				}

				// Editable only while Booked and with a patient selected.
				if (appt.Status.Equals(ApptStatus.Booked) && SelectedPatient!=null)
				{
					return true;
				}

				return false;
			}
		}

		public bool IsInvoiceApplicable
		{
			get
			{
				if (appt == null)
				{
					return false;
				}

				if (appt.Status.Equals(ApptStatus.CheckedIn))
				{
					return true;
				}
				if (appt.Status.Equals(ApptStatus.Invoiced))
				{
					return true;
				}
				if (appt.Status.Equals(ApptStatus.Discharge))
				{
					return true;
				}

				return false;
			}
		}

		public BindableCollection<ClientDto> Patients
		{
			get { return _patients; }
			set
			{
				_patients = value;
				NotifyOfPropertyChange(() => Patients);
			}
		}

		public ClientDto SelectedPatient
		{
			get { return _selectedPatient; }
			set
			{
				_selectedPatient = value;
				NotifyOfPropertyChange(() => SelectedPatient);
				NotifyOfPropertyChange(() => IsEditBtnEnabled);
				NotifyOfPropertyChange(() => IsApptEditable);
			}
		}



		#endregion

		#region class methods

		public void DoEditPatient()
		{
			if (SelectedPatient == null)
			{
				return;
			}

			ClientService clientService = new ClientService();
			AppMainService mainService = new AppMainService();
			// Reloaded from the service by Id, so the dialog edits a fresh record and not the list
			// item.
			ClientDto editingClient = clientService.FindPatientById(SelectedPatient.Id);
			if (editingClient == null)
			{
				MessageBox.Show("Patient record not found!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			PatientEditViewModel vm = new PatientEditViewModel();
			vm.Genders = new BindableCollection<string>();
			vm.Genders.Add(Gender.Male.ToString());
			vm.Genders.Add(Gender.Female.ToString());

			vm.Patient = editingClient;
			vm.EditingClient = true;

			dynamic windSetting = new ExpandoObject();
			windSetting.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			AppContext.Instance.windowManager.ShowDialog(vm, null, windSetting);

			// The list is refreshed only when the dialog reports a save, and the saved patient is
			// reselected.
			if(vm.Saved)
			{
				RefreshPatientList(vm.Patient.Id);
			}
		}

		public void DoCreatePatient()
		{
			PatientEditViewModel vm = new PatientEditViewModel();
			vm.Genders = new BindableCollection<string>();
			vm.Genders.Add(Gender.Male.ToString());
			vm.Genders.Add(Gender.Female.ToString());

			vm.Patient = new ClientDto();
			vm.EditingClient = false;

			dynamic windSetting = new ExpandoObject();
			windSetting.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			AppContext.Instance.windowManager.ShowDialog(vm, null, windSetting);

			if (vm.Saved)
			{
				RefreshPatientList(vm.Patient.Id);
			}
		}

		private void RefreshPatientList(String selectedId)
		{
			// Reloads every patient. If none matches selectedId, SelectedPatient keeps its
			// previous object.
			Patients.Clear();

			ClientService clientService = new ClientService();
			IList<ClientDto> clientList = clientService.GetAllPatients();

			foreach (ClientDto client in clientList)
			{
				Patients.Add(client);
				if (client.Id.Equals(selectedId))
				{
					SelectedPatient = client;
				}
			}
		}

		public String InvoiceBtnVisible
		{
			get 
			{
				// Returned as a string for binding; only the Full product shows the button.
				if (AppContext.Instance.Product.Equals(MyProduct.Full))
				{
					return Visibility.Visible.ToString();
				}
				else if (AppContext.Instance.Product.Equals(MyProduct.Lite))
				{
					return Visibility.Hidden.ToString();
				}

				return Visibility.Hidden.ToString();
			}
		}

		public bool IsEditBtnEnabled
		{
			get { return !(_selectedPatient == null); }
		}

		public Dto.ApptDto Appt
		{
			get { return appt; }
			set
			{
				// EmployeeResources, Patients and Services must already be set, or the loops below
				// throw on null. apptDate is stored first because the time setters build on its
				// date.
				appt = value;

				apptDate = appt.StartTime;
				NotifyOfPropertyChange(() => ApptDate);
				NotifyOfPropertyChange(() => StartTime);
				NotifyOfPropertyChange(() => EndTime);
				NotifyOfPropertyChange(() => ApptStatusDisplay);
				NotifyOfPropertyChange(() => IsApptEditable);
				NotifyOfPropertyChange(() => IsApptCanCheckIn);

				// employee resource select
				// employee resource list has been set at GUI creation
				foreach (ResourceInfoDto resInfo in _resources)
                {
                    if (resInfo.Id.Equals(appt.PriResourceId))
                    {
                        SelectedEmployeeResource = resInfo;
                    }
                }

				foreach (ClientDto client in _patients)
				{
					if (client.Id.Equals(appt.ClientId))
					{
						SelectedPatient = client;
						break;
					}
				}

				// check services select
				// service list has been set at GUI creation
				foreach (ServiceDto service in _services)
				{
					if (service.Id.Equals(appt.ServiceId))
					{
						// Matching the stored service id keeps the appointment's end time and fee
						// unchanged.
						SelectedService = service;
					}
				}

				if (_selectedService == null && _services.Count > 0)
				{
					// Fallback for a new appointment: the first service sets the end time and fee.
					SelectedService = _services[0];
				}

                // new appt default
                foreach (ResourceInfoDto resInfo in _resources)
                {
                    if (resInfo.Id.Equals(appt.PriResourceId))
                    {
                        SelectedEmployeeResource = resInfo;
                    }
                }
			}
		}

		public bool IsApptCanReOpen
		{
			get 
			{
				return appt.Status.Equals(ApptStatus.Cancelled);
			}
		}

		public bool IsApptCanCheckIn
		{
			get
			{
				// Check-in and cancel are not offered while creating.
				if (!IsCreating && appt.Status.Equals(ApptStatus.Booked))
				{
					return true;
				}
				return false;
			}
		}

		public bool IsApptCanBeCancel
		{
			get
			{
				if (!IsCreating)
				{
					if (appt.Status.Equals(ApptStatus.Booked) || appt.Status.Equals(ApptStatus.CheckedIn))
					{
						return true;
					}
				}
				return false;
			}
		}

		public void CheckIn()
		{
			// Saved at once. If DoSave rejects, the new status stays on appt unsaved.
			appt.Status = ApptStatus.CheckedIn;
			DoSave();
		}

		public void CancelAppt()
		{
			appt.Status = ApptStatus.Cancelled;
			DoSave();
		}

		public void ReOpenAppt()
		{
			appt.Status = ApptStatus.Booked;
			DoSave();
		}

		public DateTime ApptDate
		{
			get 
			{
				return apptDate;
			}
			set
			{
				apptDate = value;

				// set the StartTime, EndTime date to ApptDate
				appt.StartTime = apptDate.Date.Add(appt.StartTime.TimeOfDay);
				appt.EndTime = apptDate.Date.Add(appt.EndTime.TimeOfDay);
			}
		}

		public DateTime StartTime
		{
			get
			{
				return appt.StartTime;
			}
			set
			{
				appt.StartTime = apptDate.Date.Add(value.TimeOfDay);
				// Changing the start recomputes the end from the service duration, replacing any
				// end typed earlier. A service must be selected.
				appt.EndTime = appt.StartTime.Add(new TimeSpan(0, _selectedService.Duration, 0));

				NotifyOfPropertyChange(() => EndTime);
			}
		}

		public DateTime EndTime
		{
			get
			{
				return appt.EndTime;
			}
			set
			{
				// The end is not checked against the start here; DoSave enforces the minimum.
				appt.EndTime = apptDate.Date.Add(value.TimeOfDay);
				NotifyOfPropertyChange(() => Duration);
			}
		}

		public void DoSave()
		{
			if (_selectedPatient == null || _selectedResource == null || _selectedService == null)
			{
				MessageBox.Show("Missing key information(patient, resoruce or service)!", 
					"Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

            // Minimum length is TimeScale minutes: with 15, 09:00–09:10 is rejected and
            // 09:00–09:15 is accepted.
            if (appt.StartTime.AddMinutes(AppContext.Instance.appCfg.TimeScale) > appt.EndTime)
            {
                MessageBox.Show("Invalid appointment duration. (min. " + AppContext.Instance.appCfg.TimeScale.ToString() + " minutes)" + "\r\n"
                    + "You can change this limit from Setting -> Application -> Scheduler Time Scale ",
                    "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return; 
            }

            appt.AppNo = "000";
			// Names and ids are copied from the current selections only at save time.
			appt.ClientName = _selectedPatient.FullName;
			appt.ClientId = _selectedPatient.Id;
			appt.PriResourceId = _selectedResource.Id;
			appt.ServiceId = _selectedService.Id;
			appt.ServiceName = _selectedService.Name;

			// Whether an appointment with this Id exists decides update or create.
			if (apptService.apptExist(appt.Id))
			{
				apptService.updateAppt(appt);
			}
			else
			{
				apptService.createAppt(appt);
			}

			// The caller reads Saved after the dialog closes.
			Saved = true;
			TryClose();
		}

		public void DoClose()
		{
			TryClose();
		}

		public void PreviewKeyUp(KeyEventArgs e)
		{
			if (e.Key.Equals(Key.Escape))
			{
				DoClose();
			}

			// Return saves from anywhere in the dialog; Escape closes without saving.
			if (e.Key.Equals(Key.Return))
			{
				DoSave();
			}
		}

		#endregion
	}
}
