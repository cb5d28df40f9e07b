using System;
using System.Collections.Generic;
using System.Linq;
using ZalvaBex.EncryptionLibrary;

namespace Lorviren.Cloud.Web.Server.ZalvaBex
{
    /// <summary>
    /// Addresses on the ZalvaBex server for one clinic and user, signed with the clinic's key.
    /// </summary>
    public class ZalvaBexApi
    {
        private readonly string key;
        private readonly string server;
        private readonly int userId;
        private readonly int clinicId;

        public ZalvaBexApi(string key, string server, int userId, int clinicId)
        {
            this.key = key;
            this.server = server;
            this.userId = userId;
            this.clinicId = clinicId;
        }

        /// <summary>
        /// The patient's page on the server. A fresh phrase signs each address: Code is the phrase with
        /// its keyed hash (the server checks it with VerifyKey), UserIdVerify the keyed hash of the user id
        /// with the same phrase (the server takes the phrase from Code).
        /// </summary>
        public string GetPatientUrl(ZalvaBexPatient patient)
        {
            string phrase = EncryptionCommon.CreatePhrase();
            var parameters = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("ClinicId", clinicId.ToString()),
                new KeyValuePair<string, string>("UserId", userId.ToString()),
                new KeyValuePair<string, string>("Code", EncryptionCommon.CreatePhraseEncryptedCombinedString(phrase, key)),
                new KeyValuePair<string, string>("UserIdVerify", EncryptionCommon.EncryptUserId(phrase, userId, key)),
                new KeyValuePair<string, string>("PatientId", patient.PatientId),
                new KeyValuePair<string, string>("FirstName", patient.FirstName),
                new KeyValuePair<string, string>("LastName", patient.LastName),
                new KeyValuePair<string, string>("DateOfBirth", patient.DateOfBirth)
            };

            return server + (server.Contains("?") ? "&" : "?") +
                string.Join("&", parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
        }
    }
}
