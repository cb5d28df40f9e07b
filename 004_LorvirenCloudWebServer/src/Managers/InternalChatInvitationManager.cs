/*
 * Invites someone by email to chat. The invitee is looked up by username and, if absent,
 * registered in the inviter's company. An invitation row is saved for the invitee, and the inviter
 * gets a contact for the address if none exists. An email is then sent. The address is validated
 * before any lookup, the invitation is stored before the contact and email steps, and a failed
 * email is only logged, so the invitation is still returned.
 */
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Web.Server.Database;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Extensions;
using Lorviren.Cloud.Web.Server.Network;
using Lorviren.Cloud.Enums;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class InternalChatInvitationManager
    {
        /// <summary>
        /// Receives errors thrown while sending the invitation email.
        /// </summary>
        private static log4net.ILog Log = log4net.LogManager.GetLogger(typeof(InternalChatInvitationManager));
        /// <summary>
        /// HTML body, with &lt;br/&gt; breaks, sent to invitees whose account is Temporary.
        /// </summary>
        private static string TemporaryUserBodyTemplate =
        "Check out this app called \"Lorviren Messenger\"! We can use it for secure, 100% HIPAA-compliant texting and video calls for telemedicine. It also has a great file-sharing feature you can use to send me large studies securely; faster and easier than email!<br/>\n" +
        "<br/>\n" +
        "The HIPAA-compliant video calling works just like Facetime or Skype – it makes telemedicine way cheaper and easier than a phone call!<br/>\n" +
        "<br/>\n" +
        "Also, check out their \"Collage\" telemedicine suite - it's amazing!<br/>\n" +
        "<br/>\n" +
        "Here's a link to download the app - you can open it from your iPad or Android device right away: https://messenger.example/getitnow\n" +
        "<br/><br/>\n" +
        "Also, you can use it right in your browser - open Chrome or Firefox, and browse directly to https://messenger.example!";

        /// <summary>
        /// HTML body for invitees with a full account; {InvitedBy} is replaced with the inviter's
        /// HTML-encoded display name before sending.
        /// </summary>
        public static string ExistingUserBodyTemplate =
        "{InvitedBy} has added you as a buddy in \"Lorviren Messenger\". <br/>\n" +
        "<br/>\n" +
        "Visit them online and have a secure chat or video conference now! <br/>\n" +
        "<br/>\n" +
        "Here's a link to download the app - you can open it from your iPad or Android device right away: https://messenger.example/getitnow\n" +
        "<br/><br/>\n" +
        "Also, you can use it right in your browser - open Chrome or Firefox, and browse directly to https://messenger.example!\n";


        public static InternalChatInvitation CreateInternalChatInvitation(int currentUserId, InternalChatInvitationModel model)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                // An invalid address throws InvalidOperationException before the database is
                // queried or anything is written.
                if (Email.IsValidEmail(model.Email) == false)
                {
                    throw new InvalidOperationException("The specified email address is invalid.");
                }

                // Company is included because its Subdomain places a newly registered invitee in
                // the inviter's company.
                var currentUser = db.Users
                    .Where(u => u.Id == currentUserId)
                    .Include(u => u.Company)
                    .FirstOrDefault();

                // Invitees are matched on Username equal to the given email, so the email serves
                // as the account name.
                var existingUser = db.Users
                    .Where(u => u.Username == model.Email)
                    .Include(u => u.Company)
                    .FirstOrDefault();

                if (existingUser == null)
                {
                    // The new account gets a random GUID as its password, and
                    // SendClaimAccountEmail is set to false.
                    var newPassword = Guid.NewGuid().ToString();
                    existingUser = UserManager.RegisterUser(currentUser,
                        new RegisterModel
                        {
                            Password = newPassword,
                            ConfirmPassword = newPassword,
                            Username = model.Email,
                            DisplayName = model.DisplayName,
                            Subdomain = currentUser.Company.Subdomain,
                            SendClaimAccountEmail = false
                        });
                }

                InternalChatInvitation invitation = new InternalChatInvitation();
                // Only the invitee's id is set on the invitation. It is saved before the contact
                // and email steps, so a later failure in the contact step leaves it stored.
                invitation.UserId = existingUser.Id;

                db.InternalChatInvitations.Add(invitation);
                db.SaveChanges();

                // The inviter gets a Cloud contact with one work email detail only when no contact
                // with that address exists yet, so repeated invitations add no duplicate contact.
                Contact existing = ContactManager.FindContact(currentUser.Id, model.Email);
                if (existing == null)
                {
                    Contact newContact = new Contact
                    {
                        DisplayName = model.DisplayName,
                        ContactType = ContactType.Cloud,
                        OwnerUserId = currentUser.Id,
                        ContactDetails = new List<ContactDetail>(
                            new ContactDetail[] {
                                new ContactDetail
                                {
                                    TypeName = "email",
                                    Level1Name = "work",
                                    Value = model.Email
                                }
                            }
                        )
                    };

                    ContactManager.CreateContact(currentUserId, newContact);
                }

                try
                {
                    // The Temporary flag picks both subject and body: temporary accounts get the
                    // app introduction, full accounts get the buddy notice.
                    if (existingUser.Temporary)
                    {
                        var temporaryUserBody = TemporaryUserBodyTemplate
                            .Replace("{InvitedBy}", HttpUtility.HtmlEncode(currentUser.DisplayName))
                            .Replace("{Invited}", HttpUtility.HtmlEncode(existingUser.DisplayName));

                        Email emailService = new Email("HIPAA-compliant secure texting and telemedicine app",
                            temporaryUserBody);
                        emailService.Send(existingUser.Username);
                    }
                    else
                    {
                        // HtmlEncode keeps names from breaking the HTML body; for example, A & B
                        // becomes A &amp; B.
                        var existingUserBody = ExistingUserBodyTemplate
                            .Replace("{InvitedBy}", HttpUtility.HtmlEncode(currentUser.DisplayName))
                            .Replace("{Invited}", HttpUtility.HtmlEncode(existingUser.DisplayName));

                        Email emailService = new Email("You've been added as a Buddy",
                            existingUserBody);
                        emailService.Send(existingUser.Username);
                    }
                } catch(Exception ex)
                {
                    // Send errors are logged and swallowed so that the stored invitation is still
                    // returned to the caller.
                    Log.Error(ex);
                    // The user might want to not receive emails
                }

                return invitation;
            }
        }
    }
}
