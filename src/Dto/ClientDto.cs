/*
 * Patient record stored in the CLIENT table by ClientService. The constructor gives each new
 * object a fresh GUID Id.
 */
using System;
using Common;

namespace Dto
{
    public class ClientDto
    {
        public ClientDto()
        {
            Id = Guid.NewGuid().ToString();
        }

        public string Id { get; set; }
        public int PatientNo { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Gender Gender { get; set; }
        public string HomePhone { get; set; }
        public string Email { get; set; }
        public string Adrs { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string PostCode { get; set; }
        public bool IsActive { get; set; }

        public string FullName
        {
            // A null name part joins as empty text, so a missing first name leaves a leading
            // space.
            get { return FirstName + " " + LastName; }
        }
    }
}
