// Stand-in for the RudiGrobler day-calendar control's data classes (RudiGrobler.Controls); not the real library.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace RudiGrobler.Calendar.Common
{
    public class Appointment
    {
        public string Id { get; set; }
        public string ColumnId { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public Color BkColor { get; set; }
        public string Desc { get; set; }
        public string ToolTip { get; set; }
    }

    public class Appointments : ObservableCollection<Appointment> { }

    public class Column
    {
        public string Id { get; set; }
        public string Desc { get; set; }
        public Color BkColor { get; set; }
        public List<WorkHour> WorkingHours { get; set; }
    }

    public class Columns : ObservableCollection<Column> { }

    public class WorkHour
    {
        public int StartHour { get; set; }
        public int StartMinute { get; set; }
        public int EndHour { get; set; }
        public int EndMinute { get; set; }
    }
}
