/*
 * Holds one doctor entry read from a string-keyed dictionary. The two flags are parsed from
 * integer text, and DisplayName joins the full name with the group type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using Lorviren.Cloud.Utils;

namespace Lorviren.Cloud.LorvirenEmr
{
	public class EMRDoctorRecord
	{
		const string KEY_DOCTOR_NAME = "name";
		const string KEY_DOCTOR_FULLNAME = "fullname";
		const string KEY_DOCTOR_ISREFERRING = "is_referring";
		const string KEY_DOCTOR_ISCONSULTING = "is_consulting";
		const string KEY_DOCTOR_GROUPTYPE = "group_type";

		public string Name { get; set; }
		public string Fullname { get; set; }
		public bool IsReferring { get; set; }
		public bool IsConsulting { get; set; }
		public string GroupType { get; set; }

		/// <summary>
		/// Fullname "X" with GroupType "Y" gives "X (Y)"; string.Format writes a null argument as
		/// empty, so a missing group type gives "X ()".
		/// </summary>
		public string DisplayName { get { return string.Format("{0} ({1})", Fullname, GroupType); } }


		public EMRDoctorRecord() {}

		public EMRDoctorRecord(Dictionary<string, string> dictionary)
		{
			Name = StringUtils.GetValue(dictionary, KEY_DOCTOR_NAME, null);
			Fullname = StringUtils.GetValue(dictionary, KEY_DOCTOR_FULLNAME, null);
			// A flag is true only when its text parses to 1. A missing key falls back to "0" and
			// so gives false, "2" also gives false, and non-integer text makes int.Parse throw
			// FormatException.
			IsReferring = int.Parse(StringUtils.GetValue(dictionary, KEY_DOCTOR_ISREFERRING, "0")) == 1;
			IsConsulting = int.Parse(StringUtils.GetValue(dictionary, KEY_DOCTOR_ISCONSULTING, "0")) == 1;
			GroupType = StringUtils.GetValue(dictionary, KEY_DOCTOR_GROUPTYPE, null);
		}
	}
}
