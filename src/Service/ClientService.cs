/*
 * Keeps patients in the CLIENT table. Values builds the parameter array in the order of Columns,
 * and the INSERT and UPDATE share it. Read maps a row back, turning the stored int into Gender.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using Dto;

namespace Service
{
    /// <summary>
    /// Patients (clients) of the clinic.
    /// </summary>
    public class ClientService
    {
        private const string Columns = "ID, PATIENT_NO, FIRST_NAME, LAST_NAME, GENDER, HOME_PHONE, EMAIL, ADRS, CITY, "
            + "PROVINCE, POST_CODE, IS_ACTIVE";

        public IList<ClientDto> GetAllPatients()
        {
            // Sorted by first name, then last name.
            return Db.Query("SELECT " + Columns + " FROM CLIENT ORDER BY FIRST_NAME, LAST_NAME", Read);
        }

        public ClientDto FindPatientById(string id)
        {
            List<ClientDto> found = Db.Query("SELECT " + Columns + " FROM CLIENT WHERE ID = @p0", Read, id);
            // Gives null when no row has that Id.
            return found.Count > 0 ? found[0] : null;
        }

        public void UpdatePatient(ClientDto client)
        {
            // @p0, the Id, appears only in the WHERE; PATIENT_NO can be changed like any other
            // field.
            Db.Execute("UPDATE CLIENT SET PATIENT_NO = @p1, FIRST_NAME = @p2, LAST_NAME = @p3, GENDER = @p4, HOME_PHONE = @p5, "
                + "EMAIL = @p6, ADRS = @p7, CITY = @p8, PROVINCE = @p9, POST_CODE = @p10, IS_ACTIVE = @p11 WHERE ID = @p0",
                Values(client));
        }

        public void AddNewPaitent(ClientDto client)
        {
            // PatientNo is whatever the caller set; this method draws none from
            // AppMainService.nextPatientNo.
            Db.Execute("INSERT INTO CLIENT (" + Columns + ") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)",
                Values(client));
        }

        private static object[] Values(ClientDto c)
        {
            // Gender is stored as its int value.
            return new object[] { c.Id, c.PatientNo, c.FirstName, c.LastName, (int)c.Gender, c.HomePhone, c.Email, c.Adrs,
                c.City, c.Province, c.PostCode, c.IsActive };
        }

        private static ClientDto Read(IDataRecord r)
        {
            // NULL in PATIENT_NO, GENDER or IS_ACTIVE throws; the text columns become null.
            return new ClientDto
            {
                Id = (string)r["ID"],
                PatientNo = Convert.ToInt32(r["PATIENT_NO"]),
                FirstName = r["FIRST_NAME"] as string,
                LastName = r["LAST_NAME"] as string,
                Gender = (Gender)Convert.ToInt32(r["GENDER"]),
                HomePhone = r["HOME_PHONE"] as string,
                Email = r["EMAIL"] as string,
                Adrs = r["ADRS"] as string,
                City = r["CITY"] as string,
                Province = r["PROVINCE"] as string,
                PostCode = r["POST_CODE"] as string,
                IsActive = (bool)r["IS_ACTIVE"]
            };
        }
    }
}
