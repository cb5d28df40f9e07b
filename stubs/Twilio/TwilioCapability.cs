// Stand-in for Twilio 4.x (TwilioCapability): the account's credentials and the scopes granted to a
// browser client; AllowClientOutgoing grants outgoing calls through an application sid, written as
// the capability scope "scope:client:outgoing?appSid=...". Nothing in the project turns it into a
// token, so no token is made here.
using System;
using System.Collections.Generic;

namespace Twilio
{
    public class TwilioCapability
    {
        private readonly string accountSid;
        private readonly string authToken;
        private readonly List<string> scopes = new List<string>();

        public TwilioCapability(string accountSid, string authToken)
        {
            this.accountSid = accountSid;
            this.authToken = authToken;
        }

        public void AllowClientOutgoing(string applicationSid)
        {
            scopes.Add("scope:client:outgoing?appSid=" + Uri.EscapeDataString(applicationSid ?? ""));
        }
    }
}
