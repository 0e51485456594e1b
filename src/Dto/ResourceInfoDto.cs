using System;
using System.Collections.Generic;
using System.Linq;

namespace Dto
{
    /// <summary>
    /// An employee: a column of the day calendar, with working hours per weekday.
    /// </summary>
    public class ResourceInfoDto
    {
        public ResourceInfoDto()
        {
            Id = Guid.NewGuid().ToString();
            WorkingHours = new List<TimeSpanInfoDto>();
        }

        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Title { get; set; }
        public string PermitNo { get; set; }
        public double HourRate { get; set; }
        public string RateType { get; set; }
        public bool IsActive { get; set; }
        public int DisplayOrder { get; set; }
        public List<TimeSpanInfoDto> WorkingHours { get; set; }

        public string Display
        {
            get { return FirstName + " " + LastName; }
        }

        /// <summary>
        /// The working hours of that date's weekday; empty on a day without hours.
        /// </summary>
        public List<TimeSpanInfoDto> getWorkingHoursByDate(DateTime date)
        {
            return WorkingHours.Where(h => h.DayOfWeek == date.DayOfWeek).ToList();
        }
    }
}
