namespace Lorviren.Cloud.Web.Server.ZalvaBex
{
    /// <summary>
    /// The patient posted to the ZalvaBex hand-off, passed on to the ZalvaBex patient page as given.
    /// </summary>
    public class ZalvaBexPatient
    {
        public string PatientId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DateOfBirth { get; set; }
    }
}
