/*
 * Appointment record stored in the APPT table by ApptService. The constructor gives every new
 * object a fresh GUID Id and Booked status, so it can be inserted at once; ApptService.Read
 * overwrites both when loading.
 */
using System;
using Common;

namespace Dto
{
    public class ApptDto
    {
        public ApptDto()
        {
            Id = Guid.NewGuid().ToString();
            Status = ApptStatus.Booked;
        }

        public string Id { get; set; }
        public string AppNo { get; set; }
        public string ClientId { get; set; }
        public string ClientName { get; set; }
        public string PriResourceId { get; set; }
        public string ServiceId { get; set; }
        public string ServiceName { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public double Fee { get; set; }
        public ApptStatus Status { get; set; }
        public string Remark { get; set; }

        /// <summary>
        /// The calendar's text and tooltip: times, patient, service and status, then the remark.
        /// </summary>
        public string Desc()
        {
            // Times use the current culture's short time format, e.g. "9:00 AM - 9:30 AM" then the
            // client name; a third line is added only when Remark is non-empty.
            return StartTime.ToShortTimeString() + " - " + EndTime.ToShortTimeString() + " " + ClientName
                + "\r\n" + ServiceName + " (" + Status + ")"
                + (string.IsNullOrEmpty(Remark) ? "" : "\r\n" + Remark);
        }
    }
}
