// Stand-in for Twilio 4.x (TwilioRestClient): sends nothing over the network. SendSmsMessage checks
// the request as the REST API would (credentials, From, To, a body of 1 to 1600 characters); a
// refused one comes back with RestException set, an accepted one gets a message sid, is kept in
// TwilioRestClient.SentMessages (shared by every client of the AppDomain, so tests can read it) and
// is returned.
using System;
using System.Collections.Generic;

namespace Twilio
{
    public class TwilioRestClient
    {
        private const int MaxBodyLength = 1600;
        private static readonly List<SMSMessage> sent = new List<SMSMessage>();

        private readonly string accountSid;
        private readonly string authToken;

        public TwilioRestClient(string accountSid, string authToken)
        {
            this.accountSid = accountSid;
            this.authToken = authToken;
        }

        /// <summary>Messages accepted by any client, oldest first.</summary>
        public static SMSMessage[] SentMessages
        {
            get { lock (sent) return sent.ToArray(); }
        }

        public SMSMessage SendSmsMessage(string from, string to, string body)
        {
            var message = new SMSMessage
            {
                AccountSid = accountSid,
                From = from,
                To = to,
                Body = body,
                DateCreated = DateTime.UtcNow
            };

            if (string.IsNullOrEmpty(accountSid) || string.IsNullOrEmpty(authToken))
                message.RestException = new RestException(401, 20003, "Authenticate");
            else if (string.IsNullOrWhiteSpace(from))
                message.RestException = new RestException(400, 21603, "A 'From' phone number is required.");
            else if (string.IsNullOrWhiteSpace(to))
                message.RestException = new RestException(400, 21604, "A 'To' phone number is required.");
            else if (string.IsNullOrEmpty(body))
                message.RestException = new RestException(400, 21602, "Message body is required.");
            else if (body.Length > MaxBodyLength)
                message.RestException = new RestException(400, 21617, "The concatenated message body exceeds the " + MaxBodyLength + " character limit.");

            if (message.RestException == null)
            {
                message.Sid = "SM" + Guid.NewGuid().ToString("N");
                lock (sent) sent.Add(message);
            }
            return message;
        }
    }

    public class SMSMessage
    {
        public string Sid { get; internal set; }
        public string AccountSid { get; internal set; }
        public string From { get; internal set; }
        public string To { get; internal set; }
        public string Body { get; internal set; }
        public DateTime DateCreated { get; internal set; }
        public RestException RestException { get; internal set; }
    }

    public class RestException
    {
        internal RestException(int status, int code, string message)
        {
            Status = status;
            Code = code;
            Message = message;
        }

        public int Status { get; private set; }
        public int Code { get; private set; }
        public string Message { get; private set; }
    }
}
