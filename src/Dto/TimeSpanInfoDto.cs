/*
 * Working-hours record stored in WORKING_HOUR by ResourceService and edited in
 * WorkingHourEditViewModel. Each new object gets a fresh GUID Id. Desc formats it for display, and
 * PopulateWith copies one entry onto another.
 */
using System;

namespace Dto
{
    /// <summary>
    /// One working-hours entry of an employee: a weekday with a start and end time.
    /// </summary>
    public class TimeSpanInfoDto
    {
        public TimeSpanInfoDto()
        {
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The chained constructor still makes a new Id; ResourceService.ReadHour replaces it with
        /// the stored ID afterwards.
        /// </summary>
        public TimeSpanInfoDto(string resourceId, DayOfWeek dayOfWeek, int startHour, int startMinute, int endHour, int endMinute)
            : this()
        {
            ResourceId = resourceId;
            DayOfWeek = dayOfWeek;
            StartHour = startHour;
            StartMinute = startMinute;
            EndHour = endHour;
            EndMinute = endMinute;
        }

        public string Id { get; set; }
        public string ResourceId { get; set; }
        public DayOfWeek DayOfWeek { get; set; }
        public int StartHour { get; set; }
        public int StartMinute { get; set; }
        public int EndHour { get; set; }
        public int EndMinute { get; set; }

        public string Desc
        {
            // E.g. Monday, 9, 0, 17, 30 gives "Monday 09:00 - 17:30"; the two-digit format pads
            // single digits.
            get { return string.Format("{0} {1:00}:{2:00} - {3:00}:{4:00}", DayOfWeek, StartHour, StartMinute, EndHour, EndMinute); }
        }

        /// <summary>
        /// Copies every field, Id included, so afterwards this object carries the same Id as other.
        /// </summary>
        public void PopulateWith(TimeSpanInfoDto other)
        {
            Id = other.Id;
            ResourceId = other.ResourceId;
            DayOfWeek = other.DayOfWeek;
            StartHour = other.StartHour;
            StartMinute = other.StartMinute;
            EndHour = other.EndHour;
            EndMinute = other.EndMinute;
        }
    }
}
