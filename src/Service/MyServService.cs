/*
 * Keeps the services in MY_SERVICE. All reads share one SELECT and are mapped by Read.
 * createService fills in a missing Id before inserting, and updateService uses the Id only to find
 * the row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dto;

namespace Service
{
    /// <summary>
    /// The services the clinic offers.
    /// </summary>
    public class MyServService
    {
        private const string Select = "SELECT ID, NAME, DESCRIPTION, DURATION, FEE, IS_ACTIVE FROM MY_SERVICE";

        public IList<ServiceDto> findAllServices()
        {
            return Db.Query(Select + " ORDER BY NAME", Read);
        }

        public IList<ServiceDto> findActiveServices()
        {
            // The boolean column is used directly as the condition, so only rows with IS_ACTIVE
            // true are returned.
            return Db.Query(Select + " WHERE IS_ACTIVE ORDER BY NAME", Read);
        }

        public ServiceDto getServiceById(string id)
        {
            List<ServiceDto> found = Db.Query(Select + " WHERE ID = @p0", Read, id);
            // Gives null when no row has that Id.
            return found.Count > 0 ? found[0] : null;
        }

        /// <summary>
        /// A service without an Id gets a new one here.
        /// </summary>
        public void createService(ServiceDto service)
        {
            // Only null counts as missing; an empty Id is kept. The new Id is written into the
            // caller's object, so the caller sees it after the call.
            if (service.Id == null)
            {
                service.Id = Guid.NewGuid().ToString();
            }
            Db.Execute("INSERT INTO MY_SERVICE (ID, NAME, DESCRIPTION, DURATION, FEE, IS_ACTIVE) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                service.Id, service.Name, service.Description, service.Duration, service.Fee, service.IsActive);
        }

        public void updateService(ServiceDto service)
        {
            // @p0, the Id, is used only in the WHERE.
            Db.Execute("UPDATE MY_SERVICE SET NAME = @p1, DESCRIPTION = @p2, DURATION = @p3, FEE = @p4, IS_ACTIVE = @p5 WHERE ID = @p0",
                service.Id, service.Name, service.Description, service.Duration, service.Fee, service.IsActive);
        }

        private static ServiceDto Read(IDataRecord r)
        {
            // NULL in DURATION, FEE or IS_ACTIVE throws; NAME and DESCRIPTION become null.
            return new ServiceDto
            {
                Id = (string)r["ID"],
                Name = r["NAME"] as string,
                Description = r["DESCRIPTION"] as string,
                Duration = Convert.ToInt32(r["DURATION"]),
                Fee = Convert.ToDouble(r["FEE"]),
                IsActive = (bool)r["IS_ACTIVE"]
            };
        }
    }
}
