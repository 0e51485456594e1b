/*
 * Settings record used by AppMainService: appointment and time-band colors, calendar layout sizes
 * and hours, backup details, the cancelled-visibility switch and a license key. StatusToColor is
 * how an appointment's status picks its color from this record.
 */
using System;
using Common;

namespace Dto
{
    /// <summary>
    /// The one settings row. CalenderStart and CalenderEnd are minutes after midnight; Titles is
    /// comma-separated.
    /// </summary>
    public class AppCfgDto
    {
        /// <summary>
        /// A color is null when its column holds NULL; AppMainService.ReadColor gives null there
        /// and writes null back as NULL.
        /// </summary>
        public MyColor ApptNewColor { get; set; }
        public MyColor ApptCheckedInColor { get; set; }
        public MyColor ApptBilledColor { get; set; }
        public MyColor ApptPaidColor { get; set; }
        public MyColor ApptCanceledColor { get; set; }
        public MyColor PeakTimeColor { get; set; }
        public MyColor OffPeakTimeColor { get; set; }
        public MyColor HeaderBkColor { get; set; }
        public int ColumnWidth { get; set; }
        public int HeaderHeight { get; set; }
        public int RowHeight { get; set; }
        /// <summary>
        /// Minutes per calendar step; ServiceEditViewModel offers service durations only in
        /// multiples of it, e.g. 15 gives 15, 30, … 240.
        /// </summary>
        public int TimeScale { get; set; }
        public int CalenderStart { get; set; }
        public int CalenderEnd { get; set; }
        public string BkPath { get; set; }
        public DateTime? LastBackupAt { get; set; }
        public bool ShowCancelled { get; set; }
        public string LicenseKey { get; set; }
        public string Titles { get; set; }

        /// <summary>
        /// Invoiced uses the billed color and Discharge the paid color; Booked and any value not
        /// listed fall to ApptNewColor.
        /// </summary>
        public MyColor StatusToColor(ApptStatus status)
        {
            switch (status)
            {
                case ApptStatus.CheckedIn:
                    return ApptCheckedInColor;
                case ApptStatus.Invoiced:
                    return ApptBilledColor;
                case ApptStatus.Discharge:
                    return ApptPaidColor;
                case ApptStatus.Cancelled:
                    return ApptCanceledColor;
                default:
                    return ApptNewColor;
            }
        }
    }
}
