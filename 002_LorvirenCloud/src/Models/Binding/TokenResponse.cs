/*
 * Maps a token endpoint's snake_case JSON fields to properties; ExpiresIn is nullable, so a
 * missing expires_in stays null, and the user field lands in AuthKey.
 */
using System;
using Newtonsoft.Json;

namespace Lorviren.Cloud.Models.Binding
{
    public class TokenResponse
    {
        [JsonProperty("access_token")]
        public String AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public String RefreshToken { get; set; }

        [JsonProperty("token_type")]
        public String TokenType { get; set; }

        [JsonProperty("expires_in")]
        public Int32? ExpiresIn { get; set; }

        [JsonProperty("error")]
        public String Error { get; set; }

        [JsonProperty("error_message")]
        public String ErrorMessage { get; set; }

        [JsonProperty("user")]
        public String AuthKey { get; set; }
    }
}
