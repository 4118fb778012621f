/*
 * Plain, string-only shape for HIS registration rows, which BZ_IO_PatienList fills through a JSON
 * round trip, so each property loads only from a column of the same name (case aside), and
 * renaming a property stops that column from being read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;
using Data2;
namespace AppInterFace
{
    public class I_Patiens
    {
        public string Address { get; set; }
        public string Age { get; set; }
        public string BirtDay { get; set; }
        public string ContactID { get; set; }
        public string DegreeCode { get; set; }
        public string EthnicGroup { get; set; }
        public string Maritalstatus { get; set; }
        public string Name { get; set; }
        public string Nationality { get; set; }
        public string Number { get; set; }
        public string Occupation { get; set; }
        public string PatientID { get; set; }
        public string PhoneNumber { get; set; }
        public string RegisterId { get; set; }
        public string WorkPlaceName { get; set; }
    }
}
