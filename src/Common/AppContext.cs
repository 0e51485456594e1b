using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Caliburn.Micro;
using Common;
using Common.Util;
using Dto;

namespace MySchedular.Common
{
    /// <summary>
    /// What every screen shares: the window manager, the main view model, the loaded settings,
    /// the data folders and the product's name and edition.
    /// </summary>
    public class AppContext
    {
        private static readonly AppContext instance = new AppContext();
        private readonly Assembly assembly = typeof(AppContext).Assembly;

        public IWindowManager windowManager;
        public AppViewModel appViewModel;
        public AppCfgDto appCfg;

        private AppContext()
        {
            // The DataRoot setting in App.config may move the data elsewhere; by default it lies
            // under the common application data folder.
            CommonAppRoot = ConfigurationManager.AppSettings["DataRoot"];
            if (string.IsNullOrEmpty(CommonAppRoot))
            {
                CommonAppRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ProductName);
            }
            RealTimeSchedular = new RealTimeSchedular();
            RealTimeSchedular.Enable();
        }

        public static AppContext Instance
        {
            get { return instance; }
        }

        public RealTimeSchedular RealTimeSchedular { get; private set; }

        public string CommonAppRoot { get; set; }

        public string CommonDataPath
        {
            get { return Path.Combine(CommonAppRoot, "data"); }
        }

        public string DBFilePath
        {
            get { return Path.Combine(CommonDataPath, "datautf8.fdb"); }
        }

        public string ProductName
        {
            get { return assembly.GetCustomAttribute<AssemblyProductAttribute>().Product; }
        }

        public string ProductVer
        {
            get { return assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// The edition that the stored licence key validates as.
        /// </summary>
        public MyProduct Product
        {
            get { return AppUtil.ValidateProductKey(appCfg.LicenseKey); }
        }

        public string ProductTitle
        {
            get { return ProductName + " (" + Product + ")"; }
        }

        public IEnumerable<string> Products
        {
            get { return Enum.GetNames(typeof(MyProduct)).Select(edition => ProductName + " " + edition); }
        }
    }
}
