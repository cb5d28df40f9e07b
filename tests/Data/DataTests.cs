/*
 * Integration tests of the data managers against a real database. They create companies and list
 * them through the generic filtered, sorted and paged query, refuse a duplicate subdomain, and
 * read, update and delete contacts and their owner. All tests share one database prepared by the
 * collection fixture, so rows written by one test are visible to the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.Queryable;
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using Xunit;

namespace Lorviren.Tests.Data
{
    /// <summary>LorvirenDb's database (tests/App.config), migrated and seeded once per run (TestDatabase), read and
    /// written through the EF6 MySQL provider (stubs/MySql.Data.Entity) on the MariaDB that test.sh starts.</summary>
    [CollectionDefinition("LorvirenDb")]
    public class DataCollection : ICollectionFixture<DataFixture> { }

    /// <summary>
    /// xUnit builds one instance for the whole collection, so the database is ensured once, before
    /// the first test in it runs.
    /// </summary>
    public class DataFixture
    {
        public DataFixture()
        {
            TestDatabase.Ensure();
        }
    }

    /// <summary>
    /// Tests in one collection run one after another, not in parallel, which matters because they
    /// share the database.
    /// </summary>
    [Collection("LorvirenDb")]
    public class DataTests
    {
        [Fact]
        public void CompaniesGetIdsAndListFilteredSortedAndPaged()
        {
            Company health, labs;
            using (var db = new LorvirenDb())
            {
                // CreateCompany saves through the given context and fills in the generated Id,
                // which rises with each insert.
                health = CompanyManager.CreateCompany(db, "Acme Health", "acme");
                labs = CompanyManager.CreateCompany(db, "Acme Labs", "labs");
                CompanyManager.CreateCompany(db, "Acme Zeta", "zeta");
            }
            Assert.True(health.Id > 0 && labs.Id > health.Id);

            var superAdmin = new User { IsSuperAdmin = true };
            // The query excludes subdomain "zeta", sorts by Name descending and pages with Page(1,
            // 1). Sorted, the two matches are Labs then Health, so skipping one and taking one
            // leaves Health. The out total counts the matches before paging.
            var page = (List<Company>)GenericManager.GetEntityList<Company>(new Filter[] { new FilterValue("Subdomain", "zeta", FilterValueOperator.NotEqualTo) },
                new[] { new Sort("Name", SortDirection.Descending) }, new Page(1, 1), out int total, new List<string>(), new List<string> { "ACME" }, superAdmin, null);

            Assert.Equal(2, total);
            Assert.Equal("Acme Health", page.Single().Name);
            // The lookup finds the company from its name given in upper case.
            Assert.Equal("Acme Health", CompanyManager.GetCompanyByDomain("ACME HEALTH").Name);
        }

        [Fact]
        public void ASubdomainInUseIsRefused()
        {
            using (var db = new LorvirenDb()) CompanyManager.CreateCompany(db, "Taken", "taken");

            // The refusal arrives wrapped in TargetInvocationException, so its message is read
            // from the inner exception.
            var ex = Assert.Throws<TargetInvocationException>(() =>
                GenericManager.CreateEntity<Company>(new Company { Name = "Other", Subdomain = "taken" }, new List<string>(), new User { IsSuperAdmin = true }, null));

            Assert.Equal("Subdomain is in use", ex.InnerException.Message);
        }

        [Fact]
        public void ContactsAreReadWithDetailsUpdatedAndTheirOwnerDeleted()
        {
            int userId;
            using (var db = new LorvirenDb())
            {
                var company = CompanyManager.CreateCompany(db, "Owner Co", "owner");
                var owner = new User { Username = "owner@owner.example", DisplayName = "Owner", CompanyId = company.Id };
                db.Users.Add(owner);
                db.SaveChanges();
                userId = owner.Id;
                // Two details go on a personal contact, plus a second, global contact for the same
                // owner; the email is saved with surrounding spaces.
                var contact = new Contact { OwnerUserId = userId, ContactType = ContactType.Personal, GivenName = "Addie" };
                contact.ContactDetails.Add(new ContactDetail { TypeName = "email", Value = " addie@mail.example " });
                contact.ContactDetails.Add(new ContactDetail { TypeName = "phone", Value = "555 0100" });
                db.Contacts.Add(contact);
                db.Contacts.Add(new Contact { OwnerUserId = userId, ContactType = ContactType.Global, GivenName = "Global" });
                db.SaveChanges();
            }

            // Only the personal contact is returned, with both of its details loaded.
            var personal = ContactManager.GetPersonalContacts(userId).Single();
            Assert.Equal(2, personal.ContactDetails.Count);
            // Finding by the trimmed address still matches the detail that was stored with spaces.
            Assert.Equal(personal.Id, ContactManager.FindContact(userId, "addie@mail.example").Id);

            // The update trims the given name before saving it.
            var updated = ContactManager.UpdateContact(userId, personal.Id, new Contact { GivenName = "  Ann ", ContactDetails = new List<ContactDetail>() });
            Assert.Equal("Ann", updated.GivenName);

            // A permanent delete removes the user row itself, even though contacts refer to it.
            UserManager.DeleteUser(userId, permanent: true);
            using (var db = new LorvirenDb()) Assert.False(db.Users.Any(u => u.Id == userId));
        }
    }
}
