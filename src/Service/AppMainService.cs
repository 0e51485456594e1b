/*
 * Application-wide data kept in two places: the registration value lives in the current user's
 * registry, and the settings live in the single-row APP_CFG table. getAppCfg reads APP_CFG through
 * ReadCfg and ReadColor. updateAppCfg writes back every column, with ColorValue turning each
 * MyColor into a number or NULL. nextPatientNo draws numbers from a database sequence.
 */
using System;
using System.Data;
using Common;
using Dto;
using Microsoft.Win32;
using AppContext = MySchedular.Common.AppContext;

namespace Service
{
    public class AppMainService
    {
        /// <summary>
        /// Column list for the settings SELECT; ReadCfg reads the columns by name, so their order
        /// here does not matter.
        /// </summary>
        private const string CfgColumns = "APPT_NEW_COLOR, APPT_CHECKED_IN_COLOR, APPT_BILLED_COLOR, APPT_PAID_COLOR, "
            + "APPT_CANCELED_COLOR, PEAK_TIME_COLOR, OFF_PEAK_TIME_COLOR, HEADER_BK_COLOR, COLUMN_WIDTH, HEADER_HEIGHT, "
            + "ROW_HEIGHT, TIME_SCALE, CALENDER_START, CALENDER_END, BK_PATH, LAST_BACKUP_AT, SHOW_CANCELLED, LICENSE_KEY, TITLES";

        /// <summary>
        /// The registration record is read before the data folder exists, so it lives in the
        /// registry under HKEY_CURRENT_USER\Software\ and the product's name. Null when none is
        /// stored.
        /// </summary>
        public RegDto getReg()
        {
            // OpenSubKey opens the key read-only and gives null when it is absent, which is the
            // null case below.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegKeyName()))
            {
                if (key == null)
                {
                    return null;
                }
                // A Trial value stored with a non-string registry type also comes back as null.
                return new RegDto { Trial = key.GetValue("Trial") as string };
            }
        }

        public void updateReg(RegDto reg)
        {
            // CreateSubKey opens the key for writing, creating it first when it does not exist.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegKeyName()))
            {
                key.SetValue("Trial", reg.Trial);
            }
        }

        private static string RegKeyName()
        {
            return @"Software\" + AppContext.Instance.ProductName;
        }

        public AppCfgDto getAppCfg()
        {
            // Takes the first row; when APP_CFG has no rows the [0] index fails instead of giving
            // null.
            return Db.Query("SELECT " + CfgColumns + " FROM APP_CFG", ReadCfg)[0];
        }

        public void updateAppCfg(AppCfgDto cfg)
        {
            // There is no WHERE, so every row of APP_CFG receives these values. The arguments
            // follow @p0 to @p18 in the order written.
            Db.Execute("UPDATE APP_CFG SET APPT_NEW_COLOR = @p0, APPT_CHECKED_IN_COLOR = @p1, APPT_BILLED_COLOR = @p2, "
                + "APPT_PAID_COLOR = @p3, APPT_CANCELED_COLOR = @p4, PEAK_TIME_COLOR = @p5, OFF_PEAK_TIME_COLOR = @p6, "
                + "HEADER_BK_COLOR = @p7, COLUMN_WIDTH = @p8, HEADER_HEIGHT = @p9, ROW_HEIGHT = @p10, TIME_SCALE = @p11, "
                + "CALENDER_START = @p12, CALENDER_END = @p13, BK_PATH = @p14, LAST_BACKUP_AT = @p15, SHOW_CANCELLED = @p16, "
                + "LICENSE_KEY = @p17, TITLES = @p18",
                ColorValue(cfg.ApptNewColor), ColorValue(cfg.ApptCheckedInColor), ColorValue(cfg.ApptBilledColor),
                ColorValue(cfg.ApptPaidColor), ColorValue(cfg.ApptCanceledColor), ColorValue(cfg.PeakTimeColor),
                ColorValue(cfg.OffPeakTimeColor), ColorValue(cfg.HeaderBkColor), cfg.ColumnWidth, cfg.HeaderHeight,
                cfg.RowHeight, cfg.TimeScale, cfg.CalenderStart, cfg.CalenderEnd, cfg.BkPath, cfg.LastBackupAt,
                cfg.ShowCancelled, cfg.LicenseKey, cfg.Titles);
        }

        /// <summary>
        /// The next patient number, from a counter in the database.
        /// </summary>
        public int nextPatientNo()
        {
            // Each call advances the sequence, so a number that is fetched but never saved is not
            // handed out again.
            return Convert.ToInt32(Db.Scalar("SELECT NEXT VALUE FOR PATIENT_NO_SEQ FROM RDB$DATABASE"));
        }

        private static object ColorValue(MyColor color)
        {
            // The color travels as a long and comes back through uint in ReadColor; e.g.
            // 0xFF000000 is stored as 4278190080 and reads back as the same color.
            return color == null ? (object)null : (long)color.Argb;
        }

        private static MyColor ReadColor(IDataRecord r, string column)
        {
            // NULL gives a null color. Otherwise the number is narrowed to uint for the MyColor
            // constructor.
            return r[column] is DBNull ? null : new MyColor((uint)Convert.ToInt64(r[column]));
        }

        /// <summary>
        /// The text and date columns use "as", so NULL becomes null. The int and bool columns are
        /// converted or cast directly, so NULL there throws.
        /// </summary>
        private static AppCfgDto ReadCfg(IDataRecord r)
        {
            return new AppCfgDto
            {
                ApptNewColor = ReadColor(r, "APPT_NEW_COLOR"),
                ApptCheckedInColor = ReadColor(r, "APPT_CHECKED_IN_COLOR"),
                ApptBilledColor = ReadColor(r, "APPT_BILLED_COLOR"),
                ApptPaidColor = ReadColor(r, "APPT_PAID_COLOR"),
                ApptCanceledColor = ReadColor(r, "APPT_CANCELED_COLOR"),
                PeakTimeColor = ReadColor(r, "PEAK_TIME_COLOR"),
                OffPeakTimeColor = ReadColor(r, "OFF_PEAK_TIME_COLOR"),
                HeaderBkColor = ReadColor(r, "HEADER_BK_COLOR"),
                ColumnWidth = Convert.ToInt32(r["COLUMN_WIDTH"]),
                HeaderHeight = Convert.ToInt32(r["HEADER_HEIGHT"]),
                RowHeight = Convert.ToInt32(r["ROW_HEIGHT"]),
                TimeScale = Convert.ToInt32(r["TIME_SCALE"]),
                CalenderStart = Convert.ToInt32(r["CALENDER_START"]),
                CalenderEnd = Convert.ToInt32(r["CALENDER_END"]),
                BkPath = r["BK_PATH"] as string,
                LastBackupAt = r["LAST_BACKUP_AT"] as DateTime?,
                ShowCancelled = (bool)r["SHOW_CANCELLED"],
                LicenseKey = r["LICENSE_KEY"] as string,
                Titles = r["TITLES"] as string
            };
        }
    }
}
