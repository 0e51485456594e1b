using System;
using Caliburn.Micro;
using System.ComponentModel.Composition;
using Dto;
using Service;
using Common;
using System.Windows;
using Common.Util;
using AppContext = MySchedular.Common.AppContext;

namespace MySchedular
{
    [Export(typeof(OtherTabViewModel))]
    public class OtherTabViewModel : PropertyChangedBase
    {

        private String _resourceTitle;

        private String _licenseKey;
        private bool _isChangingLicense;

        public String LicenseKey
        {
            get { return _licenseKey; }
            set
            {
                _licenseKey = value;
                // IsLicensed derives from the key, so it is re-notified.
                NotifyOfPropertyChange(() => IsLicensed);
            }
        }

        public void ChangeLicense()
        {
            IsChangingLicense = true;
        }

        public bool IsChangingLicense
        {
            get { return _isChangingLicense; }
            set
            {
                _isChangingLicense = value;
                NotifyOfPropertyChange(()=> IsChangingLicense);
            }
        }

        /// <summary>
        /// Any non-empty key counts. The key is not validated here.
        /// </summary>
        public bool IsLicensed
        {
            get { return !(string.IsNullOrEmpty(_licenseKey)); }
        }

        public String ResourceTitle
        {
            get { return _resourceTitle; }
            set { _resourceTitle = value; NotifyOfPropertyChange(() => ResourceTitle); }
        }

        public string ProductName
        {
            get { return AppContext.Instance.ProductTitle; }
        }

        /// <summary>
        /// Reads the stored config and overwrites only the key and titles, so other settings are
        /// kept. The result is published to AppContext for other screens.
        /// </summary>
        public void SaveData()
        {
            var service = new AppMainService();
            var dto = service.getAppCfg();
            dto.LicenseKey = _licenseKey;
            dto.Titles = _resourceTitle;
            service.updateAppCfg(dto);
            AppContext.Instance.appCfg = dto;

            MessageBox.Show("Setting is saved.", "Confirmation", MessageBoxButton.OK, MessageBoxImage.Asterisk);

            IsChangingLicense = false;
            NotifyOfPropertyChange(() => ProductName);
        }

        /// <summary>
        /// Uses the setters so bindings refresh, and leaves license editing mode.
        /// </summary>
        public void LoadData()
        {
            var service = new AppMainService();
            var dto = service.getAppCfg();
            LicenseKey = dto.LicenseKey;
            ResourceTitle = dto.Titles;
            IsChangingLicense = false;
        }



    }
}
