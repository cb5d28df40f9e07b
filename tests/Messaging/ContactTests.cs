/*
 * Runs one scenario through the contact and buddy managers. It adds contacts by unknown address
 * and by existing user, finds them and checks they are guarded per owner, edits details, lists
 * contacts together with company employees, reads buddies, clears presence and deletes a contact.
 * Rows come from Given, so each run uses its own company and users, and the owner is signed in on
 * the current thread first.
 */
using System.Collections.Generic;
using System.Linq;
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using Xunit;

namespace Lorviren.Tests.Messaging
{
    public class ContactTests
    {
        [Fact]
        public void ContactsAreCreatedFoundUpdatedAndMakeBuddies()
        {
            var id = Given.Id();
            var users = Given.Users(id, "Owner", "Colleague");
            User owner = users[0], colleague = users[1];
            var outsider = Given.Users(Given.Id(), "Outsider")[0];
            Given.SignIn(owner);

            // An unknown address: the person is registered in the owner's company and told by mail.
            var newbieEmail = "newbie@" + id + ".example";
            var newbie = ContactManager.CreateNewContact(owner.Id, "Newbie", newbieEmail);
            var registered = UserManager.GetUser(newbieEmail);
            Assert.Equal(owner.CompanyId, registered.CompanyId);
            Assert.Contains("Owner has added you as a buddy", Assert.Single(Given.MailsTo(newbieEmail)));
            // A user cannot be added as their own contact, so the call returns null.
            Assert.Null(ContactManager.CreateNewContact(owner, owner));
            var known = ContactManager.CreateNewContact(owner, outsider);
            // Adding the same user again returns the existing contact and sends no mail.
            Assert.Equal(known.Id, ContactManager.CreateNewContact(owner, outsider).Id);
            Assert.Empty(Given.MailsTo(outsider.Username));
            // Lookup trims the address and is scoped to the owner, so a colleague cannot read the
            // contact.
            Assert.Equal(newbie.Id, ContactManager.FindContact(owner.Id, " " + newbieEmail + " ").Id);
            Assert.Null(ContactManager.GetContact(colleague.Id, newbie.Id));

            var email = newbie.ContactDetails.Single();
            // The edit trims the display name, turns a blank given name into null, updates the
            // email detail by Id with a trimmed level name, adds a phone, and drops a detail
            // marked deleted.
            var edit = new Contact { DisplayName = "  Nina ", GivenName = " ", ContactDetails = new List<ContactDetail> {
                new ContactDetail { Id = email.Id, TypeName = "email", Level1Name = " home ", Value = newbieEmail },
                new ContactDetail { TypeName = "phone", Value = "555 0100" },
                new ContactDetail { TypeName = "fax", Value = "x", IsDeleted = true } } };
            var updated = ContactManager.UpdateContact(owner.Id, newbie.Id, edit);
            Assert.Equal("Nina", updated.DisplayName);
            Assert.Null(updated.GivenName);
            // The phone has no level name, hence the two spaces.
            Assert.Equal(new[] { "email home " + newbieEmail, "phone  555 0100" },
                ContactManager.GetContact(owner.Id, newbie.Id).ContactDetails.OrderBy(d => d.TypeName).Select(d => d.TypeName + " " + d.Level1Name + " " + d.Value));
            // Anyone other than the owner may not update the contact.
            Assert.Throws<System.Exception>(() => ContactManager.UpdateContact(colleague.Id, newbie.Id, edit));

            var contacts = ContactManager.GetContacts(owner.Id, owner.CompanyId);
            Assert.Equal(new[] { "Nina", "Outsider" }, contacts.Where(c => c.ContactType == ContactType.Personal).Select(c => c.DisplayName).OrderBy(n => n));
            Assert.Equal(new[] { "Colleague", "Newbie", "Owner" }, contacts.Where(c => c.ContactType == ContactType.Employee).Select(c => c.DisplayName).OrderBy(n => n));
            // Employees are listed as Employee contacts with negative ids, including the owner and
            // the newly registered user.
            Assert.True(contacts.Where(c => c.ContactType == ContactType.Employee).All(c => c.Id < 0));

            Assert.Equal(new[] { "Colleague", "Newbie", "Outsider" }, BuddyManager.GetBuddies(owner.Id).Select(u => u.DisplayName).OrderBy(n => n));
            UserManager.SetPresence(colleague.Id, Presence.Active);
            // Afterwards no user in the owner's company is anything but offline.
            BuddyManager.SetEveryoneOffline();
            using (var db = new LorvirenDb())
                Assert.False(db.Users.Any(u => u.CompanyId == owner.CompanyId && u.Presence != Presence.Offline));

            // Saving with IsDeleted removes the contact from later lookups.
            ContactManager.UpdateContact(owner.Id, known.Id, new Contact { DisplayName = "Outsider", IsDeleted = true });
            Assert.Null(ContactManager.FindContact(owner.Id, outsider.Username));
        }
    }
}
