/*
 * Reads and writes appointments in the APPT table. Columns, Values and Read must keep the same
 * field order, because Values fills @p0 to @p11 in that order for both the INSERT and the UPDATE.
 * Status is stored as its int value and turned back into ApptStatus in Read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using Dto;

namespace Service
{
    public class ApptService
    {
        private const string Columns = "ID, APP_NO, CLIENT_ID, CLIENT_NAME, PRI_RESOURCE_ID, SERVICE_ID, SERVICE_NAME, "
            + "START_TIME, END_TIME, FEE, STATUS, REMARK";

        /// <summary>
        /// The appointments starting on any day from "from" to "to", both days included, by start
        /// time; a resourceId keeps only that employee's, null takes all.
        /// </summary>
        public IList<ApptDto> findAppts(DateTime from, DateTime to, string resourceId)
        {
            // The range is half-open on whole days: from day D at 10:30 to day E becomes D 00:00
            // up to, but not including, E+1 00:00.
            string sql = "SELECT " + Columns + " FROM APPT WHERE START_TIME >= @p0 AND START_TIME < @p1";
            if (resourceId != null)
            {
                sql += " AND PRI_RESOURCE_ID = @p2";
            }
            return Db.Query(sql + " ORDER BY START_TIME", Read, from.Date, to.Date.AddDays(1), resourceId);
        }

        public ApptDto getApptById(string id)
        {
            List<ApptDto> found = Db.Query("SELECT " + Columns + " FROM APPT WHERE ID = @p0", Read, id);
            // Gives null when no row has that Id.
            return found.Count > 0 ? found[0] : null;
        }

        public bool apptExist(string id)
        {
            return getApptById(id) != null;
        }

        public void createAppt(ApptDto appt)
        {
            // The Id comes from the DTO, which its constructor set, so no ID is made here.
            Db.Execute("INSERT INTO APPT (" + Columns + ") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)",
                Values(appt));
        }

        public void updateAppt(ApptDto appt)
        {
            // The same Values array serves here: @p0, the Id, goes only in the WHERE, and @p1 to
            // @p11 set the other columns.
            Db.Execute("UPDATE APPT SET APP_NO = @p1, CLIENT_ID = @p2, CLIENT_NAME = @p3, PRI_RESOURCE_ID = @p4, "
                + "SERVICE_ID = @p5, SERVICE_NAME = @p6, START_TIME = @p7, END_TIME = @p8, FEE = @p9, STATUS = @p10, "
                + "REMARK = @p11 WHERE ID = @p0",
                Values(appt));
        }

        private static object[] Values(ApptDto a)
        {
            // Status is stored as an int.
            return new object[] { a.Id, a.AppNo, a.ClientId, a.ClientName, a.PriResourceId, a.ServiceId, a.ServiceName,
                a.StartTime, a.EndTime, a.Fee, (int)a.Status, a.Remark };
        }

        private static ApptDto Read(IDataRecord r)
        {
            // ID, START_TIME and END_TIME are cast directly, so NULL there throws. The other text
            // columns become null through "as".
            return new ApptDto
            {
                Id = (string)r["ID"],
                AppNo = r["APP_NO"] as string,
                ClientId = r["CLIENT_ID"] as string,
                ClientName = r["CLIENT_NAME"] as string,
                PriResourceId = r["PRI_RESOURCE_ID"] as string,
                ServiceId = r["SERVICE_ID"] as string,
                ServiceName = r["SERVICE_NAME"] as string,
                StartTime = (DateTime)r["START_TIME"],
                EndTime = (DateTime)r["END_TIME"],
                Fee = Convert.ToDouble(r["FEE"]),
                Status = (ApptStatus)Convert.ToInt32(r["STATUS"]),
                Remark = r["REMARK"] as string
            };
        }
    }
}
