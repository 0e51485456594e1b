using System;
using System.Collections.Generic;

namespace MySchedular.Util
{
    public static class ObjUtil
    {
        /// <summary>
        /// Colour follows the configured status mapping; the description also serves as tooltip.
        /// </summary>
        public static RudiGrobler.Calendar.Common.Appointment DtoToAppt(this Dto.ApptDto dto)
        {
            // ColumnId uses the primary resource id, matching the resource column's Id.
            return new RudiGrobler.Calendar.Common.Appointment
            {
                StartTime = dto.StartTime,
                EndTime = dto.EndTime,
                ColumnId = dto.PriResourceId,
                Id = dto.Id,
                BkColor = Common.AppContext.Instance.appCfg.StatusToColor(dto.Status).ToColor(),
                Desc = dto.Desc(),
                ToolTip = dto.Desc()
            };
        }

        public static RudiGrobler.Calendar.Common.Column ResoruceToColumn(this Dto.ResourceInfoDto dto, DateTime dt)
        {
            var res = new RudiGrobler.Calendar.Common.Column();
            res.Id = dto.Id;
            res.Desc = dto.Display + "\r\n" + dto.Title;
            // Falls back to white when no header colour is configured.
            res.BkColor = Common.AppContext.Instance.appCfg.HeaderBkColor == null ? System.Windows.Media.Colors.White : Common.AppContext.Instance.appCfg.HeaderBkColor.ToColor();
            var workHours = dto.getWorkingHoursByDate(dt);
            // A day without working hours gets an empty list, never null.
            res.WorkingHours = new List<RudiGrobler.Calendar.Common.WorkHour>();
            foreach (var wh in workHours)
            {
                res.WorkingHours.Add(new RudiGrobler.Calendar.Common.WorkHour
                {
                    StartHour = wh.StartHour, StartMinute = wh.StartMinute, EndHour = wh.EndHour, EndMinute = wh.EndMinute
                });
            }

            return res;
        }
    }
}
