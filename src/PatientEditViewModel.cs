using System;
using System.ComponentModel.Composition;
using Caliburn.Micro;
using Dto;
using Service;
using Common.Util;
using System.Windows.Input;
using Common;

namespace MySchedular
{
    [Export(typeof(PatientEditViewModel))]
    public class PatientEditViewModel : Screen
    {
        private string _displayName = "Customer/Patient Record Editor";
        private ClientDto _client;
        private bool _editingClient;
        public bool Saved;
        private BindableCollection<string> _genders;
        private string _selectedGender;
        
        public override string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Value must be non-null. Its Gender is mirrored into SelectedGender as text for the
        /// Genders combo.
        /// </summary>
        public ClientDto Patient
        {
            get { return _client; }
            set
            {
                _client = value;
                SelectedGender = _client.Gender.ToString();
                NotifyOfPropertyChange(() => Patient);
            }
        }        

        public BindableCollection<string> Genders
        {
            get { return _genders; }
            set
            {
                _genders = value;
                NotifyOfPropertyChange(() => Genders);
            }
        }

        public string SelectedGender
        {
            get { return _selectedGender; }
            set
            {
                _selectedGender = value;
                NotifyOfPropertyChange(() => SelectedGender);
            }
        }

        public void DoSave()
        {

            ClientService cs = new ClientService();
            AppMainService s = new AppMainService();
            // SelectedGender must hold text that StrToEnum turns into a Gender.
            _client.Gender = SelectedGender.StrToEnum<global::Common.Gender>();
            if (_editingClient)
            {
                _client.IsActive = true;
                cs.UpdatePatient(_client);
            }
            else
            {
                _client.PatientNo = s.nextPatientNo();
                cs.AddNewPaitent(_client);
            }
            Saved = true;
            TryClose();
        }

        public void DoClose()
        {
            // Callers read Saved after the dialog closes. Escape also comes here.
            Saved = false;
            TryClose();
        }

        public bool EditingClient
        {
            get { return _editingClient; }
            set
            {
                _editingClient = value;
                NotifyOfPropertyChange(() => EditingClient);
                NotifyOfPropertyChange(() => EditLabelVisible);
                NotifyOfPropertyChange(() => CreateLabelVisible);
            }
        }

        /// <summary>
        /// WPF converts this string to Visibility. Both headings share one grid cell, so only one
        /// shows, and EditingClient raises both.
        /// </summary>
        public String EditLabelVisible
        {
            get
            {
                if (!_editingClient)
                {
                    return "Hidden";
                }
                return "Visible";
            }
        }

        public String CreateLabelVisible
        {
            get
            {
                if (!_editingClient)
                {
                    return "Visible";
                }
                return "Hidden";
            }
        }

        public void PreviewKeyUp(KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Escape))
            {
                DoClose();
            }
            if (e.Key.Equals(Key.Return))
            {
                DoSave();
            }
        }
    }
}
