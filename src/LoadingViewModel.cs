using System;
using System.IO;
using System.ComponentModel.Composition;

using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Common;
using Common.Util;
using Dto;
using Microsoft.Win32;
using Service;
using System.Dynamic;
using System.Windows.Forms;
using Xceed.Wpf.Toolkit;
using Application = System.Windows.Application;
using AppContext = MySchedular.Common.AppContext;
using Binding = System.Windows.Data.Binding;

namespace MySchedular
{
	[Export(typeof (LoadingViewModel))]
	public class LoadingViewModel : Caliburn.Micro.Screen
	{
		private AppMainService appService = new AppMainService();
		private ResourceService resourceService = new ResourceService();

		private double _loadingProgress;
		public bool _isNotLicensed;
		public string _loadingMsg;
        public  bool _isLoading;

		private bool _loadingWinVisible = true;
		private RegDto _reg;

		[ImportingConstructor]
		public LoadingViewModel(IWindowManager windowManager)
		{
			// Stored globally so Continue can open the main window later.
			AppContext.Instance.windowManager = windowManager;
		}

		public event EventHandler finished;

		/// <summary>
		/// Steps run in order: folders first, then the trial record, then seed data, then config.
		/// The trial is written before _reg is re-read, so the visibility and expiry properties see
		/// the stored key.
		/// </summary>
		private void load()
		{
 
            //load registration data
			RegDto reg = appService.getReg();
			if (!Directory.Exists(AppContext.Instance.CommonAppRoot))
			{
				Directory.CreateDirectory(AppContext.Instance.CommonAppRoot);
			}
			if (!Directory.Exists(AppContext.Instance.CommonDataPath))
			{
				Directory.CreateDirectory(AppContext.Instance.CommonDataPath);
				// The "files" subfolder is made only when the data folder itself is new. An
				// existing data folder is left as it is.
				Directory.CreateDirectory(Path.Combine(AppContext.Instance.CommonDataPath, "files"));
			}
			string preDataPath = Path.Combine(System.Windows.Forms.Application.StartupPath, "pre");
			if (reg == null) 
                reg = new RegDto();
			// A trial key is created only when none is stored, so later starts keep the first key
			// and its day count.
			if (reg.Trial == null)
			{
				LoadingMsg = "Initializing ... ";
			    string tria = AppUtil.CreateTrialKey(30);
				reg.Trial = tria;
				appService.updateReg(reg);
				LoadingProgress = 15.0;
			}
			_reg = appService.getReg();
			System.Threading.Thread.Sleep(200);
			LoadingProgress = 30.0;

			// The seed database is copied only when datautf8.fdb is absent, so an existing
			// database is never replaced here.
			if (!File.Exists(Path.Combine(AppContext.Instance.CommonDataPath, "datautf8.fdb")))
			{
				AppUtil.Copy(preDataPath, AppContext.Instance.CommonDataPath);
			}

			LoadingMsg = "Loading application config ... ";
			AppContext.Instance.appCfg = appService.getAppCfg();
			LoadingProgress = 50.0;
			System.Threading.Thread.Sleep(300);

			LoadingMsg = "Loading resource data ... ";
			LoadingProgress = 65.0;
			LoadingProgress = 75.0;

			LoadingMsg = "Loading service information ... ";
			System.Threading.Thread.Sleep(200);

			LoadingProgress = 100.0;
			LoadingMsg = "Thank you for using RMCIS!";
			// Copies the delegate first so a handler removed in between cannot cause a null call.
			EventHandler handler = finished;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Opens the main window centred, then closes this screen. The main view's Deactivated
		/// handler also calls TryClose.
		/// </summary>
		public void Continue()
		{
			WaitCursor.Show();
            dynamic settings = new ExpandoObject();
            settings.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            var view = new AppViewModel();
            view.Deactivated += AppViewDeactivated;
            AppContext.Instance.windowManager.ShowWindow(view, null, settings);

			TryClose();
		}

		private void AppViewDeactivated(object sender, DeactivationEventArgs e)
		{
			TryClose();
		}

        public string ProductName
        {
            get { return AppContext.Instance.ProductName; }
        }

        public string ProductVersion
        {
            get { return "Version " + AppContext.Instance.ProductVer; }
        }

		public string LoadingWinVisible
		{
			get
			{
				if (!_loadingWinVisible)
				{
					return "Hidden";
				}
				return "Visible";
			}
		}

		private void OnLoadingFinished(object sender, EventArgs args)
		{
            IsLoading = false;
			VerifyLicense();
		}

		/// <summary>
		/// load runs on a thread-pool task, so its progress updates and the finished event come
		/// from that thread. The handler is subscribed before the task starts so it cannot miss the
		/// event.
		/// </summary>
		protected override void OnActivate()
		{
			finished += OnLoadingFinished;
            // Keeps Continue hidden until load has finished. A failed load shows its error and
            // keeps Continue hidden.
            IsLoading = true;
            Task.Factory.StartNew(() => {
               try { load(); }
               catch (Exception e) { LoadingMsg = e.Message; }
            });
		}

		public double LoadingProgress
		{
			get { return _loadingProgress; }
			set
			{
				_loadingProgress = value;
				NotifyOfPropertyChange(() => LoadingProgress);
			}
		}

		/// <summary>
		/// HideLabel and ContinueBtnVisible derive from this value, so both are re-notified.
		/// </summary>
		public bool IsNotLicensed
		{
			get { return _isNotLicensed; }
			set
			{
				_isNotLicensed = value;
				NotifyOfPropertyChange(() => IsNotLicensed);
                NotifyOfPropertyChange(() => HideLabel);
                NotifyOfPropertyChange(()=>ContinueBtnVisible);
			}
		}

		public string HideLabel
		{
            get { return (IsNotLicensed ? "Visible" : "Hidden"); }
		}

        /// <summary>
        /// Write-only. ContinueBtnVisible reads _isLoading, so it is re-notified here.
        /// </summary>
        public bool IsLoading
        {
            set
            {
                _isLoading = value;
                NotifyOfPropertyChange(() => ContinueBtnVisible);
            }
        }

		/// <summary>
		/// Hidden while loading and visible once licensed. Without a licence it shows only while
		/// trial days remain above zero.
		/// </summary>
		public string ContinueBtnVisible
		{
			get
			{
                if (_isLoading)
                {
                    return "Hidden"; 
                }

				if (!IsNotLicensed)
				{
				    return "Visible";
				}

			    if (_reg != null && AppUtil.TrialDaysLeft(_reg.Trial) > 0)
			    {
			        return "Visible";
			    }
			    return "Hidden";
			}
		}

		public string LoadingMsg
		{
			get { return _loadingMsg; }
			set
			{
				_loadingMsg = value;
				NotifyOfPropertyChange(() => LoadingMsg);
			}
		}

		public void VerifyLicense()
		{
			AppCfgDto dto = appService.getAppCfg();
			// Any key that validates as TRIAL counts as unlicensed.
			this.IsNotLicensed = AppUtil.ValidateProductKey(dto.LicenseKey).Equals(MyProduct.TRIAL);
			NotifyOfPropertyChange(() => ContinueBtnVisible);
            NotifyOfPropertyChange(() => ExpireInfo);
		}

		/// <summary>
		/// With no registration record, days stays 0 and the text reports the trial as expired.
		/// </summary>
		public string ExpireInfo
		{
			get
			{
				int days = 0;
				if (_reg != null)
				{
					days = AppUtil.TrialDaysLeft(_reg.Trial);
				}

				if (days > 0)
				{
                    return "You are using trial edition. will expire in " + days +" days.";
				}
                return "You are using trial edition and already expired.";
			}
		}

		/// <summary>
		/// Cancelled or empty input changes nothing. A key that validates as TRIAL is refused.
		/// Otherwise it is stored and the licensed state is set.
		/// </summary>
		public void Register()
		{
			String key = Microsoft.VisualBasic.Interaction.InputBox("Please input license key.",
				"Register");
			if (string.IsNullOrEmpty(key))
			{
				return;
			}

			if (AppUtil.ValidateProductKey(key).Equals(MyProduct.TRIAL))
			{
				System.Windows.MessageBox.Show("Invalid License Key!");
				return;
			}

			AppCfgDto dto = appService.getAppCfg();
			dto.LicenseKey = key;
			appService.updateAppCfg(dto);
			System.Windows.MessageBox.Show("This product is registered successfully. Thank You!");
			IsNotLicensed = false;
		}

		public void Buy()
		{
			String url = ("http://www.vendor-shop.example/rmcis/purchase");
			String ext = AppUtil.OpenUrl(url);
			// A non-null result from OpenUrl is shown to the user as a message.
			if (ext != null)
			{
				System.Windows.MessageBox.Show(ext);
			}
		}

		public void DoClose()
		{
			TryClose();
		}
		
		/// <summary>
		/// Grants Everyone write and read rights with InheritOnly, so they apply to subfolders and
		/// not to the directory itself.
		/// </summary>
		private void SetAccessRule(string directory)
		{
		    DirectorySecurity dSecurity = Directory.GetAccessControl(directory);
		    dSecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.Write, InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
		    dSecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.ReadAndExecute, InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
		    dSecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.WriteData, InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
		    Directory.SetAccessControl(directory,dSecurity);
		}  
	}
}
