/*
 * Exercises the account life cycle through UserManager: registration by an admin or by the user,
 * claiming or verifying with a code read from the mail in the pickup folder, sign-in, and password
 * resets by mailed link or by SMS code. Every test makes its own company and uniquely named users
 * through the Accounts helpers, so tests can share one database. Accounts.SignIn sets the thread's
 * caller before calls whose outcome depends on who asks. Mail and SMS are read back afterwards
 * from the pickup folder and from TwilioRestClient.SentMessages.
 */
using System;
using System.Linq;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using Twilio;
using Xunit;

namespace Lorviren.Tests.Accounts
{
    /// <summary>Registration, claim and verification by mailed code, sign-in, password resets by mail and SMS.</summary>
    public class AccountTests
    {
        [Fact]
        public void InvitedUserClaimsTheAccountWithTheMailedCode()
        {
            var company = Accounts.NewCompany();
            var admin = Accounts.NewUser(company, admin: true);
            Accounts.SignIn(admin);
            var username = Accounts.Unique("invited") + "@acc.localhost";

            // With an admin as first argument the registration is an invitation: the user comes
            // back Temporary and gets a claim mail whose subject names the admin.
            var invited = UserManager.RegisterUser(admin, new RegisterModel { Username = username, DisplayName = "Invited", Subdomain = company.Subdomain, Password = "temp-pass", ConfirmPassword = "temp-pass" });

            Assert.True(invited.Temporary);
            // Code also checks that the link points at Claim.aspx on the company's own subdomain
            // host.
            var code = Accounts.Code(Assert.Single(Accounts.Mails(username, admin.DisplayName + " has created an account for you")), company, "Claim.aspx");
            Assert.Equal(invited.Id, UserManager.ParseEmailClaimCode(code).Id);
            var claim = new RegisterModel { Username = username, DisplayName = "Claimed", Password = "chosen-pass", ConfirmPassword = "chosen-pass", ClaimCode = code };
            Assert.True(UserManager.ClaimUser(claim));
            var claimed = UserManager.GetUser(invited.Id);
            Assert.False(claimed.Temporary);
            Assert.Equal("Claimed", claimed.DisplayName);
            Assert.True(Accounts.SignsIn(claimed, "chosen-pass"));
            Assert.False(Accounts.SignsIn(claimed, "temp-pass"));
            // Claiming the same code a second time throws once the account has been claimed.
            Assert.Equal("The specified username can no longer be claimed.", Assert.Throws<Exception>(() => UserManager.ClaimUser(claim)).Message);
        }

        [Fact]
        public void SelfRegisteredUserIsRefusedAndMailedAgainUntilVerified()
        {
            var company = Accounts.NewCompany();
            Accounts.SignIn(null);
            var username = Accounts.Unique("self") + "@acc.localhost";
            // With a null caller the registration mails a verification link instead of a claim
            // link.
            var user = UserManager.RegisterUser(null, new RegisterModel { Username = username, Subdomain = company.Subdomain, Password = "my-pass", ConfirmPassword = "my-pass" });
            var code = Accounts.Code(Assert.Single(Accounts.Mails(username, "Verify your account")), company, "Verify.aspx");

            // Signing in before verification throws rather than returning false, and the refused
            // attempt mails a second verification message, hence the count of two.
            var refused = Assert.Throws<Exception>(() => Accounts.SignsIn(user, "my-pass"));
            Assert.StartsWith("This account is not verified yet.", refused.Message);
            Assert.Equal(2, Accounts.Mails(username, "Verify your account").Count);

            // VerifyUser returns the verified user the first time and null for a code already
            // used.
            Assert.False(UserManager.VerifyUser(code).Temporary);
            Assert.True(Accounts.SignsIn(user, "my-pass"));
            Assert.Null(UserManager.VerifyUser(code));
        }

        [Fact]
        public void RegistrationRefusesTakenNamesAndUnequalPasswordsAndCodesOutliveNoLifetime()
        {
            var company = Accounts.NewCompany();
            var user = Accounts.NewUser(company);
            var again = new RegisterModel { Username = user.Username, Subdomain = company.Subdomain, Password = "a-pass", ConfirmPassword = "a-pass", SendClaimAccountEmail = false };

            Assert.Equal("An account with this username already exists.", Assert.Throws<Exception>(() => UserManager.RegisterUser(null, again)).Message);
            // DeleteUser without a second argument keeps the row marked deleted, so its username
            // stays reserved.
            UserManager.DeleteUser(user.Id);
            Assert.Equal("This username belonged to a deleted account and cannot be used again.", Assert.Throws<Exception>(() => UserManager.RegisterUser(null, again)).Message);
            // A fresh username is set first so that only the password mismatch can fail this
            // registration.
            again.Username = Accounts.Unique("other") + "@acc.localhost";
            again.ConfirmPassword = "b-pass";
            Assert.Equal("The passwords do not match.", Assert.Throws<Exception>(() => UserManager.RegisterUser(null, again)).Message);
            // GetEmailCode takes the issue time; a code dated 49 hours back is already expired
            // when parsed.
            var code = UserManager.GetEmailCode(Accounts.NewUser(company), DateTime.UtcNow.AddHours(-49));
            Assert.Equal("The token has expired.", Assert.Throws<Exception>(() => UserManager.ParseEmailClaimCode(code)).Message);
        }

        [Fact]
        public void MailedResetCodeChangesThePasswordOfItsUserOnly()
        {
            var company = Accounts.NewCompany();
            var user = Accounts.NewUser(company, "old-pass");
            var other = Accounts.NewUser(company, "other-pass");
            Accounts.SignIn(null);
            Assert.Equal("No user has this username.", Assert.Throws<Exception>(() => UserManager.ResetUser(new ResetModel { Username = "x" + user.Username })).Message);

            UserManager.ResetUser(new ResetModel { Username = user.Username });

            Assert.True(UserManager.GetUser(user.Id).ResetRequested);
            var code = Accounts.Code(Assert.Single(Accounts.Mails(user.Username, "Reset your password")), company, "Reset.aspx");
            Assert.Equal(user.Id, UserManager.ParseEmailResetCode(code).Id);
            // The code is bound to its user, so presenting it under the other user's name is
            // refused.
            var change = new ChangePasswordModel { Username = other.Username, Password = "new-pass", ConfirmPassword = "new-pass", Code = code };
            Assert.Equal("The specified username doesn't match the claim code.", Assert.Throws<Exception>(() => UserManager.ChangePassword(change)).Message);
            change.Username = user.Username;
            change.ConfirmPassword = "new-pas";
            Assert.Equal("Passwords do not match.", Assert.Throws<Exception>(() => UserManager.ChangePassword(change)).Message);
            change.ConfirmPassword = "new-pass";
            UserManager.ChangePassword(change);
            Assert.True(Accounts.SignsIn(user, "new-pass"));
            Assert.False(Accounts.SignsIn(user, "old-pass"));
            Assert.True(Accounts.SignsIn(other, "other-pass"));
        }

        [Fact]
        public void SmsCodeChangesThePasswordOnce()
        {
            var company = Accounts.NewCompany();
            // Next's upper bound is exclusive, giving 1000000 to 9999998; the first digit is never
            // 0, so the exchange is never 000. For 4821937 the stored phone is (415) 482-1937.
            var digits = new Random().Next(1000000, 9999999).ToString();
            var user = Accounts.NewUser(company, "old-pass", phone: "(415) " + digits.Substring(0, 3) + "-" + digits.Substring(3));
            Accounts.SignIn(null);
            // SentMessages is shared across the AppDomain, so this count marks where this test's
            // messages begin and the To filter below skips other tests' messages.
            var sent = TwilioRestClient.SentMessages.Length;

            // The number is written with dots here but with brackets and a dash on the user, and
            // the user is still found.
            UserManager.ResetUser(new ResetMobileModel { Mobile = "415." + digits.Substring(0, 3) + "." + digits.Substring(3) });

            var code = UserManager.GetUser(user.Id).MobileResetCode;
            Assert.Matches("^[0-9]{6}$", code);
            // The SMS goes to the E.164 form with country code 1: 4821937 becomes +14154821937.
            var sms = Assert.Single(TwilioRestClient.SentMessages.Skip(sent), m => m.To == "+1415" + digits);
            Assert.Equal("+15005550006", sms.From);
            Assert.Equal("Your password reset code is " + code, sms.Body);
            Assert.Equal("Code Invalid.", Assert.Throws<Exception>(() => UserManager.ChangePassword(new ChangePasswordMobileModel { Mobile = "415" + digits, Code = "not-" + code, Password = "new-pass", ConfirmPassword = "new-pass" })).Message);
            // The right code under another number (exchange 000) is refused too, so the code is
            // tied to its number.
            Assert.Equal("Code Invalid.", Assert.Throws<Exception>(() => UserManager.ChangePassword(new ChangePasswordMobileModel { Mobile = "(415) 000-" + digits.Substring(3), Code = code, Password = "new-pass", ConfirmPassword = "new-pass" })).Message);
            var change = new ChangePasswordMobileModel { Mobile = "415" + digits, Code = code, Password = "new-pass", ConfirmPassword = "new-pass" };
            UserManager.ChangePassword(change);
            Assert.True(Accounts.SignsIn(user, "new-pass"));
            Assert.False(Accounts.SignsIn(user, "old-pass"));
            // A successful change clears the stored code, which is why the same request fails
            // afterwards.
            Assert.Null(UserManager.GetUser(user.Id).MobileResetCode);
            Assert.Equal("Code Invalid.", Assert.Throws<Exception>(() => UserManager.ChangePassword(change)).Message);

            // A code outlives no reset code lifetime (48 hours).
            UserManager.ResetUser(new ResetMobileModel { Mobile = "415" + digits });
            // The reset time is backdated straight through LorvirenDb to 49 hours ago, so the
            // freshly issued code has outlived its lifetime.
            using (var db = new LorvirenDb()) { db.Users.Find(user.Id).ResetRequestedOn = DateTime.UtcNow.AddHours(-49); db.SaveChanges(); }
            change.Code = UserManager.GetUser(user.Id).MobileResetCode;
            Assert.Equal("Code Invalid.", Assert.Throws<Exception>(() => UserManager.ChangePassword(change)).Message);
            Assert.Equal("No user has this mobile number.", Assert.Throws<Exception>(() => UserManager.ResetUser(new ResetMobileModel { Mobile = "(415) 000-" + digits.Substring(3) })).Message);
        }
    }
}
