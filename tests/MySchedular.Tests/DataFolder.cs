using System;
using System.IO;
using Common.Util;
using Service;
using Xunit;
using AppContext = MySchedular.Common.AppContext;

// Every test points the one AppContext at its own data folder, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MySchedular.Tests
{
    internal static class DataFolder
    {
        /// <summary>
        /// Points the program at a new data folder under the temp folder, seeded from "pre" as the
        /// start seeds it; the first service call creates datautf8.fdb from the copied script.
        /// </summary>
        public static void UseSeeded()
        {
            AppContext.Instance.CommonAppRoot = Path.Combine(Path.GetTempPath(), "MySchedular.Tests", Guid.NewGuid().ToString("N"));
            AppUtil.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pre"), AppContext.Instance.CommonDataPath);
            AppContext.Instance.appCfg = new AppMainService().getAppCfg();
        }
    }
}
