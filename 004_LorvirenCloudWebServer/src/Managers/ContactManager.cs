/*
 * Builds and edits a user's address book, stored as Contact rows that each carry ContactDetail
 * rows such as email addresses. The listing merges the owner's stored personal contacts with
 * in-memory entries for the people in a company, and lookups return only contacts of the Personal
 * type. Creation first checks for an existing contact with the same email, saves the new contact,
 * then writes its details. If the email has no user account yet, it registers one under the
 * current sign-in's company and emails the new user. Each method opens its own LorvirenDb, so
 * entities returned by one method are not tracked by another.
 */
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Network;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class ContactManager
    {

        /// <summary>
        /// Returns the personal contacts first, then the company's employees, none of whose entries
        /// are saved.
        /// </summary>
        public static List<Contact> GetContacts(int userId, int companyId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                // GetPersonalContacts opens its own context, so these entities are not tracked by
                // db.
                List<Contact> contacts = GetPersonalContacts(userId);
                int fakeId = 0;

                /// List of Company Users
                List<Contact> employees = db.Users.Include(u => u.Affiliations)
                    .Where(u => !u.IsDeleted &&
                        (u.CompanyId == companyId || u.Affiliations.Any(a => a.CompanyId == companyId)))
                    .ToList()
                    .Select(u =>
                    {
                        // The employee entries get descending negative ids (-1, -2, -3, ...) that
                        // are unique within this call. ToList runs before Select, so this counter
                        // runs in memory in list order.
                        fakeId--;

                        Contact result = new Contact();
                        result.Id = fakeId;
                        result.DisplayName = u.DisplayName;
                        result.ContactType = ContactType.Employee;
                        // The employee's username is offered as the work email, the same shape
                        // CreateNewContact gives a new contact.
                        result.ContactDetails = new List<ContactDetail>()
                        {
                            new ContactDetail() { ContactId = fakeId, TypeName = "email", Level1Name = "work", Value = u.Username }
                        };

                        return result;
                    }).ToList();

                // Combine with personal contacts
                contacts.AddRange(employees);

                return contacts;
            }
        }

        public static List<Contact> GetPersonalContacts(int userId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                // The database query filters by owner and deletion; the type check runs in memory
                // after ToList.
                return db.Contacts.Include(c => c.ContactDetails).Where(c => !c.IsDeleted && c.OwnerUserId == userId)
                                                              .ToList()
                                                              .Where(c => c.ContactType == ContactType.Personal)
                                                              .Select(c => { c.ContactType = ContactType.Personal; return c; })
                                                              .ToList();
            }
        }

        /// <summary>
        /// Returns the owner's undeleted personal contact whose undeleted email detail matches after
        /// trimming, or null.
        /// A null email throws at Trim.
        /// </summary>
        public static Contact FindContact(int ownerId, string email)
        {
            email = email.Trim();

            using (LorvirenDb db = new LorvirenDb())
            {
                /// Search by email address
                Contact c = db.Contacts.Join(db.ContactDetails, contact => contact.Id, detail => detail.ContactId, (contact, detail) => new { contact, detail })
                    .Where(h => (h.detail.TypeName == "email") && (h.detail.Value.Trim() == email) && (h.contact.OwnerUserId == ownerId) && !h.contact.IsDeleted && !h.detail.IsDeleted)
                    .Select(h => h.contact).FirstOrDefault();
                // Only the first joined row is checked, so if that row belongs to a non-personal
                // contact the result is null even when another personal contact matches.
                if (c == null || c.ContactType != ContactType.Personal)
                    return null;

                c.ContactType = ContactType.Personal;
                return c;
            }
        }

        /// <summary>
        /// Returns the owner's contact with its details, or null. Unlike GetPersonalContacts it
        /// does not filter out deleted contacts.
        /// </summary>
        public static Contact GetContact(int userId, int contactId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                Contact contact = db.Contacts.Include(c => c.ContactDetails)
                    .Where(c => c.OwnerUserId == userId && c.Id == contactId)
                    .FirstOrDefault();
                if (contact == null || contact.ContactType != ContactType.Personal)
                    return null;

                contact.ContactType = ContactType.Personal;
                return contact;
            }
        }

        /// <summary>
        /// Returns null when the owner would add themself, comparing usernames without regard to
        /// case. An existing contact found by email is returned unchanged; otherwise a new personal
        /// contact with one work email is built and saved.
        /// </summary>
        public static Contact CreateNewContact(User owner, User contactUser)
        {
            if (owner.Username.Equals(contactUser.Username, StringComparison.InvariantCultureIgnoreCase))
                return null;

            /// Already a contact
            Contact contact = FindContact(owner.Id, contactUser.Username);
            if (contact == null)
            {
                contact = new Contact()
                {
                    DisplayName = contactUser.DisplayName,
                    ContactType = ContactType.Personal,
                    OwnerUserId = owner.Id,
                    ContactDetails = new List<ContactDetail>()
                    {
                        new ContactDetail() { TypeName = "email", Level1Name = "work", Value = contactUser.Username }
                    }
                };

                // The result of CreateContact is not used; the caller gets the object built here.
                CreateContact(owner.Id, contact);
            }

            return contact;
        }

        public static Contact CreateNewContact(int userId, string contactDisplayName, string contactEmail)
        {
            User user = UserManager.GetUser(userId);
            if (user.Username.Equals(contactEmail, StringComparison.InvariantCultureIgnoreCase))
                return null;

            /// Already a contact
            Contact contact = FindContact(user.Id, contactEmail);
            if (contact == null)
            {
                contact = new Contact()
                {
                    DisplayName = contactDisplayName,
                    ContactType = ContactType.Personal,
                    OwnerUserId = user.Id,
                    ContactDetails = new List<ContactDetail>()
                    {
                        new ContactDetail() { TypeName = "email", Level1Name = "work", Value = contactEmail }
                    }
                };

                CreateContact(userId, contact);
            }

            return contact;
        }

        /// <summary>
        /// Saves the contact for userId, or reuses the owner's personal contact that shares any of
        /// its emails. Then it makes sure the first email belongs to a user account, and returns
        /// the reloaded contact.
        /// </summary>
        public static Contact CreateContact(int userId, Contact contact)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                IEnumerable<string> emails = contact.ContactDetails
                    .Where(d => d.TypeName == "email")
                    .Select(d => d.Value.Trim().ToLower());

                // Only personal contacts are loaded; the email match below runs in memory over these
                // rows.
                IQueryable<Contact> ownerContacts = db.Contacts.Where(c => c.OwnerUserId == userId && c.ContactType == ContactType.Personal);
                List<Contact> personalContacts = ownerContacts.ToList();
                Contact personalContact = personalContacts
                    .Where(c => c.ContactDetails != null && c.ContactDetails.Where(d => d.TypeName == "email" && emails.Contains(d.Value.Trim().ToLower())).FirstOrDefault() != null)
                    .FirstOrDefault();
                if (personalContact != null)
                {
                    // The stored contact replaces the incoming one, so the details that
                    // UpdateContactDetails writes next come from the stored row.
                    contact = personalContact;
                }
                else
                {
                    // Owner and type are forced, whatever the caller set, before the insert gives
                    // the contact its Id.
                    contact.OwnerUserId = userId;
                    contact.ContactType = ContactType.Personal;
                    contact = db.Contacts.Add(contact);
                    db.SaveChanges();
                }

                // Runs after SaveChanges because new details take contact.Id as their ContactId.
                UpdateContactDetails(contact);

                // First throws when the contact has no email detail, so at least one is required.
                // Usernames are compared exactly here, not trimmed or lower-cased.
                string email = contact.ContactDetails.Where(d => d.TypeName == "email").First().Value;
                User user = db.Users.Where(u => u.Username == email).FirstOrDefault();
                if (user == null)
                {
                    // The sender is the currently authenticated user, not userId, and the new
                    // account is registered in the sender's company subdomain.
                    User sender = db.Users.Include(u => u.Company).Where(u => u.Id == AuthenticationManager.CurrentIdentity.UserID).First();
                    // A random GUID password fills both password fields. The claim-account email
                    // is turned off and the buddy email below is sent instead.
                    string randomPassword = Guid.NewGuid().ToString();

                    RegisterModel newRegistration = new RegisterModel();
                    newRegistration.Password = randomPassword;
                    newRegistration.ConfirmPassword = randomPassword;
                    newRegistration.Username = email;
                    newRegistration.DisplayName = contact.DisplayName;
                    newRegistration.Subdomain = sender.Company.Subdomain;
                    newRegistration.SendClaimAccountEmail = false;

                    user = UserManager.RegisterUser(sender, newRegistration);

                    /// Send email
                    string emailbody = InternalChatInvitationManager.ExistingUserBodyTemplate.Replace("{InvitedBy}", HttpUtility.HtmlEncode(sender.DisplayName)).Replace("{Invited}", HttpUtility.HtmlEncode(user.DisplayName));
                    Email mail = new Email("You've been added as a Buddy", emailbody);
                    mail.Send(user.Username);

                }


                // Reloads through GetContact, which gives null if the contact is not Personal.
                return GetContact(userId, contact.Id);
            }
        }

        /// <summary>
        /// Throws when the contact does not exist or belongs to someone else. Names are trimmed,
        /// and blank names become null.
        /// </summary>
        public static Contact UpdateContact(int userId, int contactId, Contact contact)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                Contact existingContact = db.Contacts.Find(contactId);
                if ((existingContact == null) || (existingContact.OwnerUserId != userId))
                {
                    throw new Exception("The specified contact could not be found.");
                }

                existingContact.OwnerUserId = userId;
                existingContact.DisplayName = String.IsNullOrWhiteSpace(contact.DisplayName) ? null : contact.DisplayName.Trim();
                existingContact.FamilyName = String.IsNullOrWhiteSpace(contact.FamilyName) ? null : contact.FamilyName.Trim();
                existingContact.GivenName = String.IsNullOrWhiteSpace(contact.GivenName) ? null : contact.GivenName.Trim();
                existingContact.MiddleName = String.IsNullOrWhiteSpace(contact.MiddleName) ? null : contact.MiddleName.Trim();
                // The suffix is copied as given, without trimming. IsDeleted comes from the
                // caller, so this call can also soft-delete the contact.
                existingContact.Suffix = contact.Suffix;
                existingContact.IsDeleted = contact.IsDeleted;
                db.SaveChanges();

                // Points the incoming details at the stored contact before they are written.
                contact.Id = existingContact.Id;
                UpdateContactDetails(contact);

                return GetContact(userId, contactId);
            }
        }

        /// <summary>
        /// Writes the contact's details in one SaveChanges. A detail with a positive Id is updated
        /// only if it already belongs to this contact; other ids are skipped without error.
        /// </summary>
        public static void UpdateContactDetails(Contact contact)
        {
            if (contact.ContactDetails == null)
                return;

            using (LorvirenDb db = new LorvirenDb())
            {
                foreach (ContactDetail detail in contact.ContactDetails)
                {
                    if (detail.Id > 0)
                    {
                        /// Update existing one
                        ContactDetail existingDetail = db.ContactDetails.Find(detail.Id);
                        if (existingDetail != null && existingDetail.ContactId == contact.Id)
                        {
                            existingDetail.TypeName = detail.TypeName;
                            existingDetail.Level1Name = String.IsNullOrWhiteSpace(detail.Level1Name) ? null : detail.Level1Name.Trim();
                            existingDetail.Level2Name = String.IsNullOrWhiteSpace(detail.Level2Name) ? null : detail.Level2Name.Trim();
                            existingDetail.Value = String.IsNullOrWhiteSpace(detail.Value) ? null : detail.Value.Trim();
                            existingDetail.IsDeleted = detail.IsDeleted;
                            existingDetail.ContactId = contact.Id;
                        }
                    }
                    else if (!detail.IsDeleted)
                    {
                        /// Add a new one
                        detail.ContactId = contact.Id;
                        db.ContactDetails.Add(detail);
                    }
                }

                db.SaveChanges();
            }
        }
    }
}
