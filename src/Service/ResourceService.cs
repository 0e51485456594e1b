/*
 * Every read of employees goes through WithHours, which loads the whole WORKING_HOUR table once
 * and gives each employee its own entries. DisplayOrder is set only in two places: createResource,
 * which appends the new employee at the end, and Move, which swaps two neighbours. Working hours
 * are not updated in place; they are deleted per employee and added one entry at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dto;

namespace Service
{
    /// <summary>
    /// Employees (resources) and their working hours. DisplayOrder is zero-based.
    /// </summary>
    public class ResourceService
    {
        private const string Select = "SELECT ID, FIRST_NAME, LAST_NAME, EMAIL, TITLE, PERMIT_NO, HOUR_RATE, RATE_TYPE, "
            + "IS_ACTIVE, DISPLAY_ORDER FROM RESOURCE_INFO";

        public IList<ResourceInfoDto> getActiveResources()
        {
            // Only active employees, in display order.
            return WithHours(Db.Query(Select + " WHERE IS_ACTIVE ORDER BY DISPLAY_ORDER", Read));
        }

        public IList<ResourceInfoDto> getAllResources()
        {
            return WithHours(Db.Query(Select + " ORDER BY DISPLAY_ORDER", Read));
        }

        public ResourceInfoDto findResourceById(string id)
        {
            // Gives null when no row has that Id; the working-hours query still runs.
            return WithHours(Db.Query(Select + " WHERE ID = @p0", Read, id)).FirstOrDefault();
        }

        /// <summary>
        /// The new employee is placed after the last one.
        /// </summary>
        public void createResource(ResourceInfoDto res)
        {
            // E.g. stored orders 0, 1, 2 give 3; an empty table makes MAX NULL, so COALESCE gives
            // 0. The value also overwrites the caller's DisplayOrder.
            res.DisplayOrder = Convert.ToInt32(Db.Scalar("SELECT COALESCE(MAX(DISPLAY_ORDER) + 1, 0) FROM RESOURCE_INFO"));
            Db.Execute("INSERT INTO RESOURCE_INFO (ID, FIRST_NAME, LAST_NAME, EMAIL, TITLE, PERMIT_NO, HOUR_RATE, RATE_TYPE, "
                + "IS_ACTIVE, DISPLAY_ORDER) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                res.Id, res.FirstName, res.LastName, res.Email, res.Title, res.PermitNo, res.HourRate, res.RateType,
                res.IsActive, res.DisplayOrder);
        }

        /// <summary>
        /// Stores the employee's own fields; the place in the order changes only by moving.
        /// </summary>
        public void updateResource(ResourceInfoDto res)
        {
            // DISPLAY_ORDER is left out of the SET, so a changed DisplayOrder on the object is not
            // stored here.
            Db.Execute("UPDATE RESOURCE_INFO SET FIRST_NAME = @p1, LAST_NAME = @p2, EMAIL = @p3, TITLE = @p4, PERMIT_NO = @p5, "
                + "HOUR_RATE = @p6, RATE_TYPE = @p7, IS_ACTIVE = @p8 WHERE ID = @p0",
                res.Id, res.FirstName, res.LastName, res.Email, res.Title, res.PermitNo, res.HourRate, res.RateType,
                res.IsActive);
        }

        /// <summary>
        /// Removes all of the employee's hours. With addWorkingHour, a whole set can be replaced by
        /// deleting and then inserting each entry anew.
        /// </summary>
        public void deleteWorkingHours(string resourceId)
        {
            Db.Execute("DELETE FROM WORKING_HOUR WHERE RESOURCE_ID = @p0", resourceId);
        }

        public void addWorkingHour(TimeSpanInfoDto ts)
        {
            // DayOfWeek is stored as its int value, Sunday being 0 and Saturday 6.
            Db.Execute("INSERT INTO WORKING_HOUR (ID, RESOURCE_ID, DAY_OF_WEEK, START_HOUR, START_MINUTE, END_HOUR, END_MINUTE) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                ts.Id, ts.ResourceId, (int)ts.DayOfWeek, ts.StartHour, ts.StartMinute, ts.EndHour, ts.EndMinute);
        }

        /// <summary>
        /// Swaps places with the employee above; the first stays where it is.
        /// </summary>
        public void MoveUpResource(string id)
        {
            Move(id, -1);
        }

        /// <summary>
        /// Swaps places with the employee below; the last stays where it is.
        /// </summary>
        public void MoveDownResource(string id)
        {
            Move(id, 1);
        }

        /// <summary>
        /// Inactive employees are part of the list, so a move can swap with one that is hidden from
        /// the active list. E.g. A, B, C stored as 0, 5, 9: moving C up gives index 2 and other 1,
        /// so C becomes 1 and B becomes 2.
        /// </summary>
        private void Move(string id, int step)
        {
            List<ResourceInfoDto> all = Db.Query(Select + " ORDER BY DISPLAY_ORDER", Read);
            int index = all.FindIndex(r => r.Id.Equals(id));
            int other = index + step;
            // Covers an Id that is not found (index -1) and a step past either end.
            if (index < 0 || other < 0 || other >= all.Count)
            {
                return;
            }
            // Both take their list positions, so the order stays whole even where stored values
            // had gaps.
            Db.Execute("UPDATE RESOURCE_INFO SET DISPLAY_ORDER = @p1 WHERE ID = @p0", all[index].Id, other);
            Db.Execute("UPDATE RESOURCE_INFO SET DISPLAY_ORDER = @p1 WHERE ID = @p0", all[other].Id, index);
        }

        private static List<ResourceInfoDto> WithHours(List<ResourceInfoDto> resources)
        {
            // Sorted by day and then start time; Where keeps that order, so each employee's list
            // runs from Sunday onward.
            List<TimeSpanInfoDto> hours = Db.Query("SELECT ID, RESOURCE_ID, DAY_OF_WEEK, START_HOUR, START_MINUTE, END_HOUR, "
                + "END_MINUTE FROM WORKING_HOUR ORDER BY DAY_OF_WEEK, START_HOUR, START_MINUTE", ReadHour);
            foreach (ResourceInfoDto res in resources)
            {
                // An employee without hours gets an empty list, not null.
                res.WorkingHours = hours.Where(h => h.ResourceId == res.Id).ToList();
            }
            return resources;
        }

        private static TimeSpanInfoDto ReadHour(IDataRecord r)
        {
            // The constructor makes a fresh Id, which the next line replaces with the stored one.
            TimeSpanInfoDto ts = new TimeSpanInfoDto((string)r["RESOURCE_ID"], (DayOfWeek)Convert.ToInt32(r["DAY_OF_WEEK"]),
                Convert.ToInt32(r["START_HOUR"]), Convert.ToInt32(r["START_MINUTE"]),
                Convert.ToInt32(r["END_HOUR"]), Convert.ToInt32(r["END_MINUTE"]));
            ts.Id = (string)r["ID"];
            return ts;
        }

        private static ResourceInfoDto Read(IDataRecord r)
        {
            // NULL in HOUR_RATE, IS_ACTIVE or DISPLAY_ORDER throws; the text columns become null.
            return new ResourceInfoDto
            {
                Id = (string)r["ID"],
                FirstName = r["FIRST_NAME"] as string,
                LastName = r["LAST_NAME"] as string,
                Email = r["EMAIL"] as string,
                Title = r["TITLE"] as string,
                PermitNo = r["PERMIT_NO"] as string,
                HourRate = Convert.ToDouble(r["HOUR_RATE"]),
                RateType = r["RATE_TYPE"] as string,
                IsActive = (bool)r["IS_ACTIVE"],
                DisplayOrder = Convert.ToInt32(r["DISPLAY_ORDER"])
            };
        }
    }
}
