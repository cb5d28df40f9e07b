/*
 * Manages user accounts and their devices over the LorvirenDb Entity Framework context: lookups,
 * registration, login checks, claim and reset flows, presence, device registration, and
 * Before/After hooks that filter and guard user queries and edits. Most methods open a short-lived
 * context of their own and return entities after disposing it, so lookups such as GetUser load
 * related data eagerly. Emailed codes are AES tokens of username and timestamp that ParseEmailCode
 * checks against the 48-hour lifetime, which also bounds SMS codes. Device methods share one
 * matching rule: web-like networks match by owner and network, others by unique id or notification
 * token.
 */
using com.google.i18n.phonenumbers;
using FM;
using HtmlAgilityPack;
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Network;
using Twilio;
using Lorviren.Cloud.Web.Cryptography;
using Lorviren.Cloud.Web.I18n;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Helpers;
using Lorviren.Cloud.Web.Extensions;

namespace Lorviren.Cloud.Web.Server.Managers
{
    /// <summary>
    /// Holds no instance state; every member is static, and the only shared data are the static
    /// fields below, including the UNKNOWN_USER object that every caller receives by reference.
    /// </summary>
    public class UserManager
    {
        #region constants


        /// <summary>
        /// Number of hours until a sync token is invalid
        /// </summary>
        private static int USER_TOKEN_EXPIRATION_HOURS = 48;

        #region notification tokens
        private static string NONE_UNIQUE_NOTIFICATION_TOKENS = "none";
        /// <summary>
        /// Notification networks whose devices carry no stable unique id or token; GetDevice and
        /// AddOrUpdateUserDevice match such devices by owner and network instead, testing
        /// membership here without regard to case. A null network is not in this list, so it takes
        /// the unique-id/token path.
        /// </summary>
        private static string[] NONE_UNIQUE_NOTIFICATION_NETWORKS = new string[] { "web", "" };

        #endregion

        #endregion

        /// <summary>
        /// Placeholder user with Id 0, no rights and empty Affiliations, Devices and Groups lists.
        /// An Id of 0 fails the requestingUser.Id &gt; 0 test in GetDefaultEntity, so it never
        /// resolves to itself there.
        /// </summary>
        public static Lorviren.Cloud.Models.User UNKNOWN_USER = new User
        {
            Id = 0,
            DisplayName = "",
            Username = "",
            IsAdmin = false,
            IsGlassesAdmin = false,
            IsSuperAdmin = false,
            SendClaimAccountEmail = false,
            Temporary = false,
            TrackLocation = false,
            CompanyId = 0,
            DepartmentId = 0,
            IsDoctor = false,
            Affiliations = new List<Lorviren.Cloud.Models.Affiliation>(),
            Devices = new List<Lorviren.Cloud.Models.Device>(),
            Groups = new List<Lorviren.Cloud.Models.Group>()
        };

        /// <summary>
        /// Gets the current configuration UI
        /// </summary>
        /// <param name="ident"></param>
        /// <returns></returns>
        public static UIConfig GetUserUIConfig(MWIdentity ident)
        {
            // Builds the per-user part first, then adds the company and host of the request
            // identity. The company lookup is skipped when ContextCompanyId is 0 or negative,
            // leaving CompanyContext unset; HostContext is always assigned from whatever HostById
            // returns for HostId.
            UIConfig config = GetUserUIConfig(ident.UserID);
            //if user has a company! merge that into the context
            if (ident.ContextCompanyId > 0)
            {
                config.CompanyContext = CompanyManager.GetCompanyById(ident.ContextCompanyId);
            }

            // let us know if we are on a root or dispatch.
            config.HostContext = HostManager.HostById(ident.HostId);

            return config;
        }

        public static UIConfig GetUserUIConfig(int userId)
        {
            // Fields set here depend only on configuration and the user's language; company and
            // host context are added by the identity overload.
            UIConfig config = new UIConfig();
            // Each supported culture becomes a detail record that keeps its display name, its name
            // and the CultureInfo itself.
            config.SupportedCultures = ConfigManager.Instance.SupportedCultures.Select(ci => new CultureInfoDetail() { DisplayName = ci.DisplayName, Name = ci.Name, CultureInfo = ci }).ToList();
            // Lists every time zone known to the host machine, reduced to Id and display name.
            config.Timezones = TimeZoneInfo.GetSystemTimeZones().Select(tz => new SimpleTimeZoneInfo { Id = tz.Id, DisplayName = tz.DisplayName }).ToList();
            // Read straight from appSettings, so a missing apiHost key leaves ApiHost null.
            config.ApiHost = ConfigurationManager.AppSettings["apiHost"];
            config.AvailableModules = ConfigManager.Instance.AvailableModules;
            config.TransferModes = new string[] { "user", "web", "app" };
            // Resolves through GetUserCulture(int): the stored language, then the configured
            // default, then the first supported culture.
            config.UserCulture = GetUserCulture(userId);

            config.Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(4).Replace(".", "_");
            config.Debug = false;
            return config;
        }

        public static CultureInfoDetail GetUserCulture(User user)
        {
            // A null user, such as an absent inviter in RegisterUser, goes straight to the default
            // culture without a database read.
            if (user == null) return GetDefaultCulture();

            return GetUserCulture(user.Id);
        }

        public static CultureInfoDetail GetUserCulture(int userId)
        {
            String language = String.Empty;
            // Ids of 0 or below skip the lookup, and GetUser returns null for unknown or
            // soft-deleted users; either way language stays empty and the default applies.
            if (userId > 0)
            {
                User user = GetUser(userId);
                if (user != null)
                {
                    language = user.Language;
                }
            }
            if (String.IsNullOrWhiteSpace(language))
            {
                language = ConfigManager.Instance.DefaultLanguage;
            }
            // Example: a stored language of "de-DE" that is not among SupportedCultures falls
            // through GetLanguageCulture to GetDefaultCulture.
            return GetLanguageCulture(language);
        }

        private static CultureInfoDetail GetLanguageCulture(String language)
        {
            // Names are compared with ordinary string equality, so "en-us" does not match a
            // supported "en-US".
            CultureInfo userCulture = (from sc in ConfigManager.Instance.SupportedCultures
                                       where sc.Name == language
                                       select sc).FirstOrDefault();
            if (userCulture == null) return GetDefaultCulture();
            return new CultureInfoDetail() { Name = userCulture.Name, DisplayName = userCulture.DisplayName, CultureInfo = userCulture };
        }

        private static CultureInfoDetail GetDefaultCulture()
        {
            // With no supported cultures there is nothing to fall back on, so any culture
            // resolution that reaches this point throws.
            if (ConfigManager.Instance.SupportedCultures.Count() == 0)
            {
                throw new Exception("No supported cultures!");
            }
            // try to find the configured default.
            CultureInfo userCulture = (from sc in ConfigManager.Instance.SupportedCultures
                                       where sc.Name == ConfigManager.Instance.DefaultLanguage
                                       select sc).FirstOrDefault();

            // default to the first in the list.
            if (userCulture == null)
            {
                // Reached when DefaultLanguage names a culture that is not in the list; the list
                // order then decides the result.
                userCulture = ConfigManager.Instance.SupportedCultures[0];
            }
            return new CultureInfoDetail() { Name = userCulture.Name, DisplayName = userCulture.DisplayName, CultureInfo = userCulture };
        }

        public static List<User> GetUsersInCompany(int companyId)
        {
            using (var dbContext = new LorvirenDb())
            {
                // Soft-deleted users are excluded; Department is loaded eagerly because the
                // context is disposed before the caller reads the list.
                return dbContext.Users.Include(u => u.Department)
                                       .Where(u => u.IsDeleted == false && u.CompanyId == companyId).ToList();
            }
        }

        public static List<User> GetUsersByEmails(IEnumerable<string> emails)
        {
            using (var dbContext = new LorvirenDb())
            {
                // Contains on the in-memory list becomes a set-membership test in the query,
                // matching each email against Username; an empty list yields no users.
                return dbContext.Users.Include(u => u.Department)
                                       .Where(u => u.IsDeleted == false && emails.Contains(u.Username)).ToList();
            }
        }

        public static User GetUserByAuthKey(int companyId, string authKey)
        {
            using (var dbContext = new LorvirenDb())
            {
                // Finds the stored credential with this auth key whose user belongs to companyId
                // and returns that user, or null when none matches.
                return dbContext.Credentials.Include(ra => ra.User).Where(ra => ra.AuthKey == authKey && ra.User.CompanyId == companyId).Select(ra => ra.User).FirstOrDefault();
            }
        }

        public static List<Lorviren.Cloud.Models.User> GetUsersThatArePersonalContacts(int userId)
        {
            var contacts = ContactManager.GetPersonalContacts(userId);
            List<string> emails = new List<string>();
            // Only Personal contacts contribute, and only their detail entries whose TypeName is
            // exactly "email"; contacts with null ContactDetails are skipped.
            foreach (var contact in contacts.Where(c => c.ContactType == ContactType.Personal))
            {
                if (contact.ContactDetails != null)
                {
                    foreach (var contactDetail in contact.ContactDetails)
                    {
                        if (contactDetail.TypeName == "email")
                        {
                            emails.Add(contactDetail.Value);
                        }
                    }
                }
            }

            // Duplicate emails do no harm because the lookup is a membership test; emails that
            // match no active username simply drop out.
            return GetUsersByEmails(emails);
        }

        /// <summary>
        /// Returns user objects in the company and current role. If not doctor then will return fellow managers, otherwise returns
        /// fellow doctors.
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="userId"></param>
        /// <param name="isDoctor"></param>
        /// <returns></returns>
        public static object GetUsersInCurrentCompanyAndRole(int companyId, int userId, bool isDoctor, bool includeSelf)
        {
            // A user qualifies through the home company or any affiliation with companyId, and
            // must share the isDoctor flag. When includeSelf is true the id filter compares
            // against 0 instead of userId, so the caller is not excluded. The List<User> is
            // returned typed as object.
            using (var dbContext = new LorvirenDb())
            {
                return dbContext.Users.Include(u => u.Affiliations)
                                      .Include(u => u.Department)
                                      .Where(u => u.IsDeleted == false 
                                               && (u.CompanyId == companyId || u.Affiliations.Any(a => a.CompanyId == companyId))
                                               && u.Id != (includeSelf ? 0 : userId)
                                               && u.IsDoctor == isDoctor).ToList();
            }
        }

        /// <summary>
        /// Get the user of this mobile number by the reset code sent to it, while the reset is no
        /// older than the reset code lifetime
        /// </summary>
        /// <param name="mobile"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static User GetUserByMobileResetCode(string mobile, string code)
        {
            using (var dbContext = new LorvirenDb())
            {
                var phoneNumberUtil = PhoneNumberUtil.getInstance();
                // Parses with US as the default region, so a national number without a leading +
                // is read as a US number, then normalised to E.164, the form RegisterUser stores
                // in Phone.
                var e164PhoneNumber = phoneNumberUtil.format(phoneNumberUtil.parse(mobile, "US"), PhoneNumberUtil.PhoneNumberFormat.E164).ToString();
                // Codes expire by requiring ResetRequestedOn to be later than now minus 48 hours;
                // a reset requested at 09:00 stops matching at 09:00 two days later.
                var requestedAfter = DateTime.UtcNow.AddHours(-USER_TOKEN_EXPIRATION_HOURS);
                // All four conditions must hold: matching code, matching normalised phone, reset
                // still fresh and account not deleted.
                var user = dbContext.Users.Include(u => u.Company).Include(u=>u.Company.EVisitLinks).Include(u=>u.Department).Where(u => u.MobileResetCode == code && u.Phone == e164PhoneNumber && u.ResetRequestedOn > requestedAfter && !u.IsDeleted).FirstOrDefault();
                if (user != null)
                {
                    // Affiliations with their companies are loaded through an explicit query on
                    // the tracked entry, and devices with locations are assigned directly, so the
                    // user is fully populated before the context is disposed.
                    dbContext.Entry(user).Collection("Affiliations").Query().Include("Company").Load();
                    var devices = dbContext.Devices.Where(d => d.UserId == user.Id).Include(d => d.Location);
                    user.Devices = devices.ToList();
                }
                return user;
            }
        }

        public static User GetUser(int userId)
        {
            using (var dbContext = new LorvirenDb())
            {
                // Returns null for unknown or soft-deleted ids. Company, its EVisitLinks and
                // Department come with the main query; Affiliations with their Company and Devices
                // with their Location are loaded afterwards, the same way GetUserByMobileResetCode
                // does.
                var user = dbContext.Users.Include(u => u.Company).Include(u => u.Company.EVisitLinks).Include(u=>u.Department).Where(u => u.Id == userId && !u.IsDeleted).FirstOrDefault();
                if (user != null)
                {
                    dbContext.Entry(user).Collection("Affiliations").Query().Include("Company").Load();
                    // Device rows are not filtered on IsDeleted, so the Devices list holds every
                    // device row with this UserId.
                    var devices = dbContext.Devices.Where(d => d.UserId == userId).Include(d => d.Location);
                    user.Devices = devices.ToList();
                }
                return user;
            }
        }

        public static User GetUser(String username)
        {
            using (var dbContext = new LorvirenDb())
            {
                // A lighter lookup than GetUser(int): no related data is included, and
                // soft-deleted users are excluded.
                return dbContext.Users.Where(u => u.Username == username && !u.IsDeleted).FirstOrDefault();
            }
        }

        public static bool ValidateUser(LoginModel login)
        {
            User user;

            using (var dbContext = new LorvirenDb())
            {
                // Company is included because a temporary account needs its Subdomain to build the
                // email domain below.
                user = dbContext.Users.Include("Company").Where(u => u.Username == login.Username && !u.IsDeleted).FirstOrDefault();
            }

            if (user != null)
            {
                
                // Culture of the user being validated, used for both the resent email and the
                // exception text.
                var culture = GetUserCulture(user.Id).CultureInfo;

                //Check if it is a temporary account
                if (user.Temporary)
                {
                    // Temporary accounts are never checked against a password: the claim email is
                    // sent again with a fresh code from CreateSubstitutions, then the login is
                    // refused with an exception rather than a false result.
                    var substitutions = CreateSubstitutions(null, user);
                    substitutions["Domain"] = user.Company.Subdomain + ConfigManager.Instance.TLD; //overwrite the domain so the user gets the one they tried to login with!
                    String newBodyKey = "lorviren.cloud.user.new.email.self.body";
                    String subjectKey = "lorviren.cloud.user.new.email.self.subject";
                    String newUserEmailBody = i18n.TranslatedString(newBodyKey, substitutions, culture, AuthenticationManager.CurrentIdentity);
                    String newUserEmailSubject = i18n.TranslatedString(subjectKey, substitutions, culture, AuthenticationManager.CurrentIdentity);
                    var newEmail = new Email(newUserEmailSubject, newUserEmailBody);
                    // Sent to the username typed at login, which equals the stored Username
                    // because the query matched on it.
                    newEmail.Send(login.Username);
                    throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_user_temporary", culture, AuthenticationManager.CurrentIdentity));
                }


                // Only non-temporary, non-deleted users reach the hash check; a wrong password
                // gives false, as does an unknown username below.
                return Crypto.VerifyHashedPassword(user.PasswordHash, login.Password);
            }

            return false;
        }

        public static User RegisterUser(User invitingUser, RegisterModel registration)
        {
            // Convenience overload that never grants admin.
            return RegisterUser(invitingUser, registration, false);
        }

        public static User RegisterUser(User invitingUser, RegisterModel registration, Boolean isAdmin)
        {
            using (var dbContext = new LorvirenDb())
            {
                // Resolves the target company from the registration's subdomain; the context
                // opened here is passed on and disposed only after registration, including any
                // email, has finished.
                Company company = CompanyManager.GetCompanyBySubdomain(
                                registration.Subdomain);
                return RegisterUser(dbContext, invitingUser, registration,
                        isAdmin, company);
            }
        }

        public static User RegisterUser(LorvirenDb db,
                                        User invitingUser,
                                        RegisterModel registration,
                                        Boolean isAdmin,
                                        Company company)
        {
            // Error messages use the inviting user's culture; with no inviter GetUserCulture(User)
            // falls back to the default culture.
            CultureInfo culture = GetUserCulture(invitingUser).CultureInfo;

            // Checks run in a fixed order and each throws a localised exception: mismatched
            // passwords, a username held by an active user, a username held by a deleted user,
            // then an invalid email address. A soft-deleted account therefore still blocks its
            // username.
            if (registration.Password != registration.ConfirmPassword)
            {
                throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_user_password_donotmatch", culture, AuthenticationManager.CurrentIdentity));
            }

            if (db.Users.Any(u => u.Username == registration.Username
                                  && u.IsDeleted == false))
            {
                throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_user_username_active", culture, AuthenticationManager.CurrentIdentity));
            }

            if (db.Users.Any(u => u.Username == registration.Username
                                  && u.IsDeleted == true))
            {
                throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_user_username_taken", culture, AuthenticationManager.CurrentIdentity));
            }

            // The username must itself be an email address, because the claim email below is sent
            // to it.
            if (!Email.IsValidEmail(registration.Username))
            {
                throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_user_username_invalid", culture, AuthenticationManager.CurrentIdentity));
            }

            string e164PhoneNumber = null;

            // Phone is optional; when given it is parsed with US as default region and stored in
            // E.164 so mobile reset lookups can compare it directly. An unparsable number throws
            // from parse.
            if (registration.Phone != null)
            {
                var phoneNumberUtil =
                    PhoneNumberUtil.getInstance();
                Phonenumber.PhoneNumber phoneNumber =
                    phoneNumberUtil.parse(registration.Phone, "US");
                e164PhoneNumber =
                    phoneNumberUtil.format(phoneNumber,
                                           PhoneNumberUtil.
                                               PhoneNumberFormat.E164).ToString();
            }

            // company must not be null here. Temporary follows SendClaimAccountEmail: an account
            // created with a claim email stays temporary until ClaimUser or VerifyUser clears it,
            // and ValidateUser refuses it until then.
            User newUser = new User
            {
                Username = registration.Username,
                CompanyId = company.Id,
                DisplayName = registration.DisplayName,
                Temporary = registration.SendClaimAccountEmail,
                Phone = e164PhoneNumber,
                IsAdmin = isAdmin
            };
            
            // Hashes the password and throws for anything shorter than 5 characters, before
            // anything is written.
            newUser = SetPassword(newUser, registration.Password);

            db.Users.Add(newUser);
            // Saved before the email is built so the new user has an Id;
            // GetUserCulture(newUser.Id) below reads it back through a separate context.
            db.SaveChanges();
            if (registration.SendClaimAccountEmail)
            {
                // The domain is replaced by the registration subdomain plus TLD. Template keys
                // differ for invited and self registrations, and only the invited variant gets an
                // InvitedBy value.
                Dictionary<String, String> substitutions =
                    CreateSubstitutions(invitingUser, newUser);
                //overwrite the domain so the user gets the one they tried to login with!
                substitutions["Domain"] =
                    registration.Subdomain + ConfigManager.Instance.TLD;
                String newBodyKey = (invitingUser != null)
                                        ? "lorviren_cloud_user_new_email_body"
                                        : "lorviren_cloud_user_new_email_self_body";
                String subjectKey = (invitingUser != null)
                                        ? "lorviren_cloud_user_new_email_subject"
                                        : "lorviren_cloud_user_new_email_self_subject";
                // The new user has no Language set in this flow, so this resolves to the
                // configured default culture.
                CultureInfo newUserCulture =
                    GetUserCulture(newUser.Id).CultureInfo;
                String newUserEmailBody = i18n.TranslatedString(newBodyKey,
                                                               substitutions,
                                                               newUserCulture,
                                                               AuthenticationManager.CurrentIdentity);
                String newUserEmailSubject = i18n.TranslatedString(subjectKey,
                                                                  substitutions,
                                                                  newUserCulture,
                                                                  AuthenticationManager.CurrentIdentity);
                var newEmail =
                    new Email(newUserEmailSubject,
                              newUserEmailBody);
                newEmail.Send(registration.Username);
            }

            return newUser;
        }

        public static User UpdateUser(int currentUserId, bool isAdmin, int userId, User user)
        {
            // Exceptions are phrased in the caller's culture, not the target user's.
            CultureInfo userCulture = GetUserCulture(currentUserId).CultureInfo;

            using (var dbContext = new LorvirenDb())
            {
                // Users may edit only themselves unless isAdmin is true; this check runs before
                // any lookup.
                if (userId != currentUserId && !isAdmin)
                {
                    throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_access_violation", userCulture, AuthenticationManager.CurrentIdentity));
                }
                // GetUser loads through its own context, so the entity, with its loaded relations,
                // is attached here to let this context track the edits below and save them.
                var existingUser = GetUser(userId);
                if (existingUser == null)
                {
                    throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_user_unknown", userCulture, AuthenticationManager.CurrentIdentity));
                }

                dbContext.Users.Attach(existingUser);
                // Only display name, location tracking, language and timezone are copied
                // unconditionally; other fields of the incoming user are ignored.
                existingUser.DisplayName = user.DisplayName;
                existingUser.TrackLocation = user.TrackLocation;
                existingUser.Language = user.Language;
                existingUser.PreferredTimezone = user.PreferredTimezone;

                // The admin flag changes only when the caller is an admin, so users editing
                // themselves cannot promote themselves.
                if (isAdmin)
                {
                    existingUser.IsAdmin = user.IsAdmin;
                }

                // A blank password keeps the current hash; a non-blank one shorter than 5
                // characters throws before saving.
                if (!string.IsNullOrWhiteSpace(user.Password))
                {
                    SetPassword(existingUser, user.Password);
                }
                dbContext.SaveChanges();
                return existingUser;
            }
        }

        public static User DeleteUser(int userId, bool permanent=false)
        {
            using (LorvirenDb dbContext = new LorvirenDb())
            {
                // GetUser skips soft-deleted users, so deleting one already marked deleted returns
                // null and changes nothing.
                var existingUser = GetUser(userId);
                if (existingUser == null)
                {
                    return null;
                }
                dbContext.Users.Attach(existingUser);
                // permanent removes the row; the default only sets IsDeleted, which the lookups
                // filtering on that flag then skip.
                if (permanent)
                {
                    dbContext.Users.Remove(existingUser);
                } else
                {
                    existingUser.IsDeleted = true;
                }
                dbContext.SaveChanges();
                return existingUser;
            }
        }

        /// <summary>
        /// Sets the password of the associated user. If the user parameter has a context it uses that rather than
        /// loading an additional copy from the database.
        /// 
        /// </summary>
        /// <param name="user">The user to modify</param>
        /// <param name="password">The new password</param>
        /// <returns>The modified user</returns>
        internal static User SetPassword(User user, string password)
        {
            // Rejects any password under 5 characters: "abcd" (4) throws, "abcde" passes. Only
            // PasswordHash is set and nothing is saved, so callers must call SaveChanges on the
            // context tracking the user.
            CultureInfo userCulture = GetUserCulture(user.Id).CultureInfo;

            if (password.Length < 5)
            {
                throw new Exception("Passwords must be at least 5 characters in length.");
            }

            user.PasswordHash = Crypto.HashPassword(password);

            return user;
        }

        public static string GetEmailCode(User invitedUser, DateTime timestamp)
        {
            // The token is an AES-encrypted string of the username, "||" and the value
            // TicksWithoutNanoseconds gives for the timestamp; ParseEmailCode reverses it.
            return AES.EncryptToToken(invitedUser.Username + "||" + timestamp.TicksWithoutNanoseconds());
        }

        private static Lorviren.Cloud.Models.User ParseEmailCode(string code, out DateTime dt)
        {
            // Decrypts, splits on "||" and expects exactly two parts, so a username that itself
            // contains "||" yields three parts and throws here.
            var unscrambled = AES.DecryptFromToken(code);
            var codeParts = unscrambled.Split(new string[] { "||" }, StringSplitOptions.None);
            if (codeParts.Length != 2)
            {
                throw new Exception("The specified code was invalid.");
            }
            var username = codeParts[0];
            // long.Parse throws FormatException if the second part is not a whole number; the
            // ticks are read back as a UTC time.
            var ticks = long.Parse(codeParts[1]);
            dt = new DateTime(ticks, DateTimeKind.Utc);
            // Rejects tokens more than 48 hours old; a code stamped at 10:00 fails from just after
            // 10:00 two days later.
            if (DateTime.UtcNow.AddHours(-USER_TOKEN_EXPIRATION_HOURS) > dt)
            {
                throw new Exception("The token has expired.");
            }
            using (var dbContext = new LorvirenDb())
            {
                // Matches on username alone and returns null when no row has it.
                return dbContext.Users.Where(u => u.Username == username).FirstOrDefault();
            }
        }

        public static Lorviren.Cloud.Models.User ParseEmailClaimCode(string code)
        {
            DateTime dt;
            // The decoded timestamp is discarded; only the user or an exception comes back.
            return ParseEmailCode(code, out dt);
        }

        public static Lorviren.Cloud.Models.User ParseEmailResetCode(string code)
        {
            DateTime dt;
            return ParseEmailCode(code, out dt);
        }

        public static Boolean ClaimUser(RegisterModel model)
        {
            // Checks in order: a decodable, unexpired code naming an existing user; that user
            // still temporary; the form's username matching the code; passwords matching. Each
            // failure throws with an English message.
            var user = ParseEmailClaimCode(model.ClaimCode);
            if (user == null)
            {
                throw new Exception("The specified username is invalid.");
            }
            if (!user.Temporary)
            {
                throw new Exception("The specified username can no longer be claimed.");
            }
            if (user.Username != model.Username)
            {
                throw new Exception("The specified username doesn't match the claim code.");
            }
            if (model.Password != model.ConfirmPassword)
            {
                throw new Exception("Passwords do not match.");
            }
            using (var dbContext = new LorvirenDb())
            {
                // Reloaded in this context, excluding deleted users, so the edits are tracked;
                // clearing Temporary is what lets ValidateUser accept the account afterwards.
                var existingUser = dbContext.Users.Where(u => u.Username == model.Username && !u.IsDeleted).FirstOrDefault();
                existingUser.DisplayName = model.DisplayName;
                existingUser.Temporary = false;
                // A password under 5 characters throws before SaveChanges, leaving the account
                // temporary.
                SetPassword(existingUser, model.Password);
                dbContext.SaveChanges();
                return true;
            }
        }

        public static User VerifyUser(string claimCode)
        {
            // Only clears Temporary and sets no password; a code naming an unknown or already
            // non-temporary user returns null.
            var parsedUser = ParseEmailClaimCode(claimCode);
            if (parsedUser != null && parsedUser.Temporary)
            {
                using (var dbContext = new LorvirenDb())
                {
                    var user = dbContext.Users.Where(u => u.Username == parsedUser.Username).FirstOrDefault();
                    user.Temporary = false;
                    dbContext.SaveChanges();
                    // Re-read after saving with deleted users excluded, so a deleted account
                    // yields null even though its flag was changed.
                    return dbContext.Users.Where(u => u.Username == user.Username && !u.IsDeleted).FirstOrDefault();
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the placeholders for claim, reset and registration emails. Every call mints a new
        /// Code stamped with the current UTC time, so each email carries a code valid for 48 hours
        /// from its creation. Username is URL-encoded; InvitedBy is present only when an inviting
        /// user is given.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> CreateSubstitutions(User invitingUser, User invitedUser)
        {
            // substutions
            Dictionary<String, String> substitutions = new Dictionary<string, string>
            {
                {"Scheme",ConfigManager.Instance.Scheme},
                {"Domain", ConfigManager.Instance.Domain},
                {"Username", HttpUtility.UrlEncode(invitedUser.Username)},
                {"Code", UserManager.GetEmailCode(invitedUser, DateTime.UtcNow)},
            };
            if (invitingUser != null)
            {
                substitutions.Add("InvitedBy", invitingUser.DisplayName);
            }

            return substitutions;
        }

        public static User ResetUser(ResetModel model)
        {            
            using (var dbContext = new LorvirenDb())
            {
                // Company is included because the email domain below is built from its Subdomain.
                var user = dbContext.Users.Include("Company").Where(u => u.Username == model.Username && !u.IsDeleted).FirstOrDefault();

                if (user == null){
                    throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_user_notfound", AuthenticationManager.CurrentIdentity));
                }
                user.ResetRequested = true;
                var now = DateTime.UtcNow;
                // Drops the millisecond part before storing, so 14:02:07.318 is saved in
                // ResetRequestedOn as 14:02:07.000.
                now = now.AddMilliseconds(-now.Millisecond);
                user.ResetRequestedOn = now;
                user.ResetRequestedFromIP = model.IP;
                // The reset request is saved before the email is sent, so if sending throws, the
                // request flags stay set.
                dbContext.SaveChanges();
                string code = GetEmailCode(user, now);

                // substutions
                Dictionary<String, String> substitutions = CreateSubstitutions(null, user);
                substitutions["Domain"] = user.Company.Subdomain + ConfigManager.Instance.TLD; //overwrite the domain so the user gets the one they tried to login with!

                // The email uses the reset user's own culture, while the not-found exception above
                // uses the overload without an explicit culture.
                CultureInfo userCulture = GetUserCulture(user.Id).CultureInfo;
                String msgBody = i18n.TranslatedString("lorviren_cloud_user_reset_email_body", substitutions, userCulture,AuthenticationManager.CurrentIdentity);
                String msgSubject = i18n.TranslatedString("lorviren_cloud_user_reset_email_subject", substitutions, userCulture,AuthenticationManager.CurrentIdentity);
                var email = new Email(msgSubject,
                                      msgBody);
                email.Send(user.Username);
                return user;
            }
        }

        public static User ResetUser(ResetMobileModel model)
        {
            using (var dbContext = new LorvirenDb())
            {
                var phoneNumberUtil = PhoneNumberUtil.getInstance();
                // Same US-default parsing and E.164 normalisation as registration, so the stored
                // Phone and the lookup value have one form; an unparsable number throws from the
                // parser.
                var phoneNumber = phoneNumberUtil.parse(model.Mobile, "US");
                var e164PhoneNumber = phoneNumberUtil.format(phoneNumber, PhoneNumberUtil.PhoneNumberFormat.E164).ToString();

                // If several active users share the number, the first row returned is the one
                // reset.
                var user = dbContext.Users.Where(u => u.Phone == e164PhoneNumber && !u.IsDeleted).FirstOrDefault();

                if (user == null)
                {
                    throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_user_mobile_notfound", AuthenticationManager.CurrentIdentity));
                }

                // Generate 6 digit passcode
                int length = 6;
                // NextSecureCode(1, 1000000) yields 1 to 999999, and the "D6" format pads to six
                // digits, so 4821 is sent as "004821".
                string digits = NextSecureCode(1, 1000000).ToString("D" + length);

                user.ResetRequested = true;
                var now = DateTime.UtcNow;
                now = now.AddMilliseconds(-now.Millisecond);
                user.ResetRequestedOn = now;
                user.ResetRequestedFromIP = model.IP;
                user.MobileResetCode = digits;
                // The code and request time are saved before the SMS is sent, so a send failure
                // still leaves them stored.
                dbContext.SaveChanges();

                TwilioRestClient client = TwilioManager.GetClient();
                // The translated template is formatted with the digits as its only argument,
                // trimmed, and sent to the stored E.164 phone.
                string smsBody = String.Format(i18n.TranslatedString("lorviren_sms_reset", AuthenticationManager.CurrentIdentity), digits);
                var smsResult = client.SendSmsMessage(TwilioManager.GetCallerId(), user.Phone, smsBody.Trim());

                // A null result and a Twilio RestException both become exceptions; the latter is
                // first logged through FM.Log.
                if(smsResult == null)
                {
                    throw new Exception("Twilio certificate/library needs to be updated.");
                }

                if (smsResult.RestException != null)
                {
                    FM.Log.Error(smsResult.RestException.Message);
                    throw new Exception(smsResult.RestException.Message);
                }
                
                return user;
            }
        }

        /// <summary>
        /// Returns a cryptographically random number in the range [minValue, maxValue).
        /// </summary>
        private static int NextSecureCode(int minValue, int maxValue)
        {
            // Rejection sampling: draws cover the full 32-bit range and are redrawn when they land
            // in the final partial block, so the modulo maps evenly. For range 999999,
            // uint.MaxValue % 999999 is 971589, giving limit 4293995706; draws at or above it
            // retry, the rest map to minValue + value % 999999, i.e. 1 to 999999. maxValue itself
            // is never returned.
            uint range = (uint)(maxValue - minValue);
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            byte[] buffer = new byte[4];
            uint value;
            // A cryptographic generator is created per call and disposed after the loop; each draw
            // reads four fresh bytes as an unsigned integer.
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                do
                {
                    rng.GetBytes(buffer);
                    value = BitConverter.ToUInt32(buffer, 0);
                } while (value >= limit);
            }
            return minValue + (int)(value % range);
        }

        /// <summary>
        /// Adds a new device to our datastore, however if a device token already exists for this device
        /// then we will update it's owner to the new user.
        /// </summary>
        /// <param name="newDevice"></param>
        /// <returns></returns>
        public static Lorviren.Cloud.Models.Device AddOrUpdateSharedDevice(Lorviren.Cloud.Models.Device newDevice)
        {
            // Used for devices with no owning user. A device counts as the same when UniqueId,
            // DevicePlatform and DeviceType all match; UserId plays no part.
            using (var dbContext = new Lorviren.Cloud.Web.Server.Database.LorvirenDb())
            {
                var existingDevice = dbContext.Devices.Where(device => device.UniqueId == newDevice.UniqueId
                                                                     && device.DevicePlatform == newDevice.DevicePlatform
                                                                     && device.DeviceType == newDevice.DeviceType
                                                                    ).FirstOrDefault();
                if (existingDevice == null)
                {
                    // for local client, update the state to be the current time.
                    if (newDevice.DeviceType == DeviceType.Local)
                    {
                        if(newDevice.CompanyId == null || newDevice.CompanyId == 0)
                        {
                            // make sure that a default company is created. This needs to happen after company creation!
                            newDevice.CompanyId = CompanyManager.GetDefaultCompany().Id;
                        }
                        // New local devices default to ad-hoc availability unless the caller says
                        // otherwise, start outside a session, and keep a pinned session only for a
                        // positive PinnedSessionId; 0 or null clears both the id and the
                        // navigation object.
                        newDevice.IsAvailableAdHoc = newDevice.IsAvailableAdHoc ?? true;
                        newDevice.PinnedSessionId = (newDevice.PinnedSessionId ?? 0) > 0 ? newDevice.PinnedSessionId: null;
                        // Tests the already-normalised id, which gives the same answer because
                        // non-positive ids were just set to null.
                        newDevice.PinnedSession = (newDevice.PinnedSessionId ?? 0) > 0 ? newDevice.PinnedSession: null;
                        newDevice.InSession = false;
                   }
                    // Non-local devices are added exactly as given.
                    existingDevice = dbContext.Devices.Add(newDevice);
                } else
                {
                    // For an existing device, descriptive fields are overwritten, but ad-hoc
                    // availability and the pinned session change only when the caller supplies a
                    // value; for example a PinnedSessionId of 0 keeps the stored pin.
                    existingDevice.ModifiedOn = DateTime.UtcNow;
                    existingDevice.DeviceDescription = newDevice.DeviceDescription;
                    existingDevice.DevicePlatform = newDevice.DevicePlatform;
                    existingDevice.DeviceType = newDevice.DeviceType;
                    existingDevice.Name = newDevice.Name;
                    existingDevice.IsAvailableAdHoc = newDevice.IsAvailableAdHoc ?? existingDevice.IsAvailableAdHoc;
                    existingDevice.PinnedSessionId = (newDevice.PinnedSessionId ?? 0) > 0 ? newDevice.PinnedSessionId : existingDevice.PinnedSessionId;
                    existingDevice.PinnedSession = (newDevice.PinnedSessionId ?? 0) > 0 ? newDevice.PinnedSession : existingDevice.PinnedSession;
                }
                dbContext.SaveChanges();
                return existingDevice;
            }
        }

        public static Lorviren.Cloud.Models.Device GetDevice(Lorviren.Cloud.Models.Device partialDevice)
        {
            Lorviren.Cloud.Models.Device foundDevice = null;
            IQueryable<Lorviren.Cloud.Models.Device> devicesFound;
            using (var dbContext = new Lorviren.Cloud.Web.Server.Database.LorvirenDb())
            {
                // Owned devices (UserId > 0) use the matching rules of AddOrUpdateUserDevice;
                // unowned ones use the UniqueId, platform and type triple of
                // AddOrUpdateSharedDevice. No branch filters out soft-deleted rows, and nothing is
                // changed.
                if (partialDevice.UserId.HasValue && partialDevice.UserId.Value > 0)
                {
                    // are we finding a device that just is not unqiue - like a web device?
                    if (NONE_UNIQUE_NOTIFICATION_NETWORKS.Contains(partialDevice.NotificationNetwork, StringComparer.OrdinalIgnoreCase))
                    {
                        foundDevice = dbContext.Devices.Where(device => device.UserId == partialDevice.UserId
                                                                     && device.NotificationNetwork == partialDevice.NotificationNetwork).FirstOrDefault();
                    }
                    else
                    {
                        // Matches by UniqueId when the request has a non-blank one, or any row
                        // lacking a UniqueId whose token equals the request's token. The owner is
                        // not part of this branch's filter.
                        devicesFound = dbContext.Devices.Where(device => (partialDevice.UniqueId != null && partialDevice.UniqueId.Trim() != String.Empty && device.UniqueId == partialDevice.UniqueId) ||
                            ((device.UniqueId == null || device.UniqueId.Trim() == String.Empty) && device.NotificationToken == partialDevice.NotificationToken));
                        foundDevice = devicesFound.FirstOrDefault();
                    }
                }
                else
                {
                    foundDevice = dbContext.Devices.Where(device => device.UniqueId == partialDevice.UniqueId
                                                                 && device.DevicePlatform == partialDevice.DevicePlatform
                                                                 && device.DeviceType == partialDevice.DeviceType).FirstOrDefault();
                }
            }
            // Null when nothing matched; the entity is returned after its context is disposed.
            return foundDevice;
        }

        /// <summary>
        /// Returns the specified device if found and updates otherwise adds a new one. If a device token already exists for a user,
        /// we update their device token to be the new device.
        /// </summary>
        /// <param name="deviceValues"></param>
        /// <returns></returns>
        public static Lorviren.Cloud.Models.Device GetOrAddDevice(Lorviren.Cloud.Models.Device deviceValues)
        {
            // An existing match is returned as it is, even if soft-deleted, and its fields are not
            // updated from deviceValues; only a miss leads to adding or updating.
            Lorviren.Cloud.Models.Device foundDevice = GetDevice(deviceValues);
            if (foundDevice != null)
            {
                return foundDevice;
            }
            return AddOrUpdateDevice(deviceValues);
        }

        /// <summary>
        /// Returns the specified device if found and updates otherwise adds a new one. If a device token already exists for a user,
        /// we update their device token to be the new device.
        /// </summary>
        /// <param name="theDevice"></param>
        /// <returns></returns>
        public static Lorviren.Cloud.Models.Device AddOrUpdateDevice(Lorviren.Cloud.Models.Device theDevice)
        {
            // Owned devices (UserId > 0) go through the user path with its token reassignment; a
            // null or non-positive UserId goes to the shared path keyed by UniqueId, platform and
            // type.
            if(theDevice.UserId.HasValue && theDevice.UserId.Value > 0)
            {
                return AddOrUpdateUserDevice(theDevice);
            } else
            {
                return AddOrUpdateSharedDevice(theDevice);
            }
        }

        public static void SetPendingSetup(int deviceId, int? setupId)
        {
            using (var dbContext = new Lorviren.Cloud.Web.Server.Database.LorvirenDb())
            {
                // An unknown device id is ignored and SaveChanges runs with nothing to write.
                // Passing null clears the pending setup, which is how ClearPendingSetup works.
                var dev = dbContext.Devices.Where(device => device.Id == deviceId).FirstOrDefault();
                if(dev != null)
                {
                    dev.PendingSetup = setupId;
                }
                dbContext.SaveChanges();
            }
        }

        public static void SetTempSetup(int deviceId, GlassSetup setup)
        {
            using (var dbContext = new Lorviren.Cloud.Web.Server.Database.LorvirenDb())
            {
                var dev = dbContext.Devices.Where(device => device.Id == deviceId).FirstOrDefault();
                // The setup is stored under the name "_tmp". The first save assigns its Id, which
                // the device then references in a second save; with an unknown device id the setup
                // is still stored but linked to nothing.
                setup.Name = "_tmp";

                dbContext.GlassConfigurations.Add(setup);                
                dbContext.SaveChanges();
                if (dev != null) dev.PendingSetup = setup.Id;
                dbContext.SaveChanges();
            }
        }

        public static Lorviren.Cloud.Models.GlassSetup GetPendingSetup(Lorviren.Cloud.Models.Device cfgDevice)
        {
            // The device is located with GetDevice's matching rules, so the partial device only
            // needs the fields those rules read; a miss or a device with no pending id returns
            // null.
            Lorviren.Cloud.Models.Device found = GetDevice(cfgDevice);
            using (var dbContext = new Lorviren.Cloud.Web.Server.Database.LorvirenDb())
            {
                if (found != null && found.PendingSetup.HasValue)
                {
                    return dbContext.GlassConfigurations.Where(glassSetup => glassSetup.Id == found.PendingSetup.Value).FirstOrDefault();

                }
            }
            return null;
        }

        public static void ClearPendingSetup(int deviceId)
        {
            SetPendingSetup(deviceId, null);
        }

        /// <summary>
        /// Adds or updates an existing device. You would want to use this method
        /// first to add the device to the datastore and then update with the 
        /// newDevice customized attributes.
        /// </summary>
        /// <param name="newDevice"></param>
        /// <returns></returns>
        public static Lorviren.Cloud.Models.Device AddOrUpdateUserDevice(Lorviren.Cloud.Models.Device newDevice)
        {
            // For web-like networks this reuses the first device of the same user and network.
            // Otherwise it takes every device matching by UniqueId, or by token when unique ids
            // are missing, across all users: each gets the new token, plus unique id and
            // description when given, and is soft-deleted. The first one owned by this user is
            // kept and undeleted at the end. Example: a phone moving from user 5 to user 9 leaves
            // user 5's row deleted and revives or creates user 9's.
            Lorviren.Cloud.Models.Device foundDevice = null;
            IQueryable<Lorviren.Cloud.Models.Device> devicesFound;
            using (var dbContext = new Lorviren.Cloud.Web.Server.Database.LorvirenDb())
            {
                // Web devices can have no uniqueId or notification token since they are dynamically created
                // and destroyed.  We want to find all web devices of a specific
                // user, usually there will only be one device, but we undelete

                if (NONE_UNIQUE_NOTIFICATION_NETWORKS.Contains(newDevice.NotificationNetwork, StringComparer.OrdinalIgnoreCase))
                {
                    foundDevice = dbContext.Devices.Where(device => device.UserId == newDevice.UserId && device.NotificationNetwork == newDevice.NotificationNetwork).FirstOrDefault();
                }
                else
                { //Some other device type
                  // is our device any of the devices with the same unique Id, if has no uniqueId then just match notificationToken
                    devicesFound = dbContext.Devices.Where(device => (newDevice.UniqueId != null && newDevice.UniqueId.Trim() != String.Empty && device.UniqueId == newDevice.UniqueId) || ((device.UniqueId == null || device.UniqueId.Trim() == String.Empty)
                       && device.NotificationToken == newDevice.NotificationToken));
                    foreach (Lorviren.Cloud.Models.Device device in devicesFound)
                    {
                        device.NotificationToken = newDevice.NotificationToken;
                        if (!String.IsNullOrWhiteSpace(newDevice.UniqueId))
                        {
                            device.UniqueId = newDevice.UniqueId;
                        }
                        if (!String.IsNullOrWhiteSpace(newDevice.DeviceDescription))
                        {
                            device.DeviceDescription = newDevice.DeviceDescription;
                        }
                        device.IsDeleted = true; //we are soft deleting the devices that we found
                        if (device.UserId == newDevice.UserId && foundDevice == null)
                        {
                            foundDevice = device;
                            // Positive pinned-session ids are kept; 0 becomes null on both the id
                            // and the navigation object.
                            foundDevice.PinnedSessionId = (foundDevice.PinnedSessionId ?? 0) > 0 ? foundDevice.PinnedSessionId : null;
                            foundDevice.PinnedSession = (foundDevice.PinnedSessionId ?? 0) > 0 ? foundDevice.PinnedSession : null;
                        }
                    }
                }
                // No owned device matched, so a new row is added: local devices get the same
                // defaults as in AddOrUpdateSharedDevice, and every new device has its pin
                // normalised and InSession cleared.
                if (foundDevice == null) //We didn't find our new device, so create a new one!
                {
                    // for local client, update the state to be the current time.
                    if (newDevice.DeviceType == DeviceType.Local)
                    {
                        if (newDevice.CompanyId == null || newDevice.CompanyId == 0)
                        {
                            // make sure that a default company is created. This needs to happen after company creation!
                            newDevice.CompanyId = CompanyManager.GetDefaultCompany().Id;
                        }

                        newDevice.IsAvailableAdHoc = newDevice.IsAvailableAdHoc ?? true;
                    }
                    newDevice.PinnedSessionId = (newDevice.PinnedSessionId ?? 0) > 0 ? newDevice.PinnedSessionId : null;
                    newDevice.PinnedSession = (newDevice.PinnedSessionId ?? 0) > 0 ? newDevice.PinnedSession : null;
                    newDevice.InSession = false;
                    foundDevice = dbContext.Devices.Add(newDevice);
                }
                // Undeletes the reused row, which the loop above may just have soft-deleted; new
                // rows also get IsDeleted false explicitly.
                foundDevice.IsDeleted = false; //Remember to undelete this device in case it was deleted before
                dbContext.SaveChanges();
            }
            return foundDevice;
        }

        public static Lorviren.Cloud.Models.Device DeleteUserDevice(Lorviren.Cloud.Models.Device oldDevice)
        {
            using (var dbContext = new Lorviren.Cloud.Web.Server.Database.LorvirenDb())
            {
                Lorviren.Cloud.Models.Device deletedDevice = null;
                // Soft-deletes every device carrying the token, whatever its owner, and returns
                // the first one owned by oldDevice.UserId, or null when that user had none.
                var foundDevices = dbContext.Devices.Where(device => device.NotificationToken == oldDevice.NotificationToken);
                foreach (Lorviren.Cloud.Models.Device device in foundDevices)
                {
                    device.IsDeleted = true; //Deleting a device is soft
                    if (deletedDevice == null && device.UserId == oldDevice.UserId)
                    {
                        deletedDevice = device;
                    }
                }
                dbContext.SaveChanges();
                return deletedDevice;
            }
        }

        /// <summary>
        /// Mobile clients need to remove tokens for feedback  and other processing for push notifications.
        /// </summary>
        /// <param name="canceledToken"></param>
        public static void DeleteAllDevices(String canceledToken)
        {
            using (var dbContext = new Lorviren.Cloud.Web.Server.Database.LorvirenDb())
            {
                // Soft-deletes every device row with this token across all users; an unknown token
                // changes nothing.
                var foundDevices = dbContext.Devices.Where(device => device.NotificationToken == canceledToken);
                if (foundDevices != null)
                {
                    foreach (Lorviren.Cloud.Models.Device device in foundDevices)
                    {
                        device.IsDeleted = true;
                    }
                    dbContext.SaveChanges();
                }
            }
        }

        public static void UpdateAllDevices(String oldToken, String newToken)
        {
            using (var dbContext = new Lorviren.Cloud.Web.Server.Database.LorvirenDb())
            {
                // Each matching device is replaced through two calls that open their own contexts:
                // DeleteUserDevice soft-deletes all rows with the old token, and
                // AddOrUpdateUserDevice registers the new token for that device's owner. The
                // replacement carries only UserId and token, so its null network takes the token
                // branch and it matches only rows with the new token and no unique id.
                var foundDevices = dbContext.Devices.Where(device => device.NotificationToken == oldToken);
                if (foundDevices != null)
                {
                    foreach (Lorviren.Cloud.Models.Device device in foundDevices)
                    {
                        UserManager.DeleteUserDevice(device);
                        UserManager.AddOrUpdateUserDevice(new Lorviren.Cloud.Models.Device { UserId = device.UserId, NotificationToken = newToken });
                    }

                }
            }
        }

        /// <summary>
        /// Used by iOS clients that generate and update their tokens
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="oldToken"></param>
        /// <param name="newToken"></param>
        public static void UpdateUserDevice(int userId, String oldToken, String newToken)
        {
            // Two separate steps, each with its own context: soft-delete all rows with the old
            // token, then register the new token for the user. The network is chosen as Apple or
            // Google by NotificationManager.IsAPNToken.
            UserManager.DeleteUserDevice(new Lorviren.Cloud.Models.Device { UserId = userId, NotificationToken = oldToken });
            UserManager.AddOrUpdateUserDevice(new Lorviren.Cloud.Models.Device { UserId = userId, NotificationToken = newToken, NotificationNetwork = NotificationManager.IsAPNToken(newToken) ? NotificationManager.NETWORKAPPLE : NotificationManager.NETWORKGOOGLE });
        }

        public static List<Lorviren.Cloud.Models.Device> GetUserDevices(int userId)
        {
            using (var dbContext = new Lorviren.Cloud.Web.Server.Database.LorvirenDb())
            {
                // Soft-deleted devices are excluded here.
                return dbContext.Devices.Where(device => device.UserId == userId && !device.IsDeleted).ToList();
            }
        }

        public static List<Lorviren.Cloud.Models.Device> GetUserDevices(User user)
        {
            return GetUserDevices(user.Id);
        }

        public static void SetUserDevicePresence(int userId, string uniqueId, Lorviren.Cloud.Enums.Presence presence, Guid? presenceSetBy)
        {
            using (var dbContext = new Lorviren.Cloud.Web.Server.Database.LorvirenDb())
            {
                // Updates every row for the user with that UniqueId, soft-deleted ones included,
                // recording which client set the presence; the user's own Presence is not
                // recomputed here.
                var devicesFound = dbContext.Devices.Where(device => device.UserId == userId && device.UniqueId == uniqueId);
                foreach(Device device in devicesFound)
                {
                    device.Presence = presence;
                    device.PresenceChangedByClient = presenceSetBy;
                }
                dbContext.SaveChanges();
            }
        }

        public static void SetUserAllDevicesPresence(int userId, Presence presence, Guid? presenceSetBy)
        {
            using (var dbContext = new Lorviren.Cloud.Web.Server.Database.LorvirenDb())
            {
                // Same update for all of the user's device rows, whatever their UniqueId.
                var devicesFound = dbContext.Devices.Where(device => device.UserId == userId);
                foreach (Device device in devicesFound)
                {
                    device.Presence = presence;
                    device.PresenceChangedByClient = presenceSetBy;
                }
                dbContext.SaveChanges();
            }
        }

        public static List<Device> GetUserDevices(int userId, string uniqueId)
        {
            using (var dbContext = new Lorviren.Cloud.Web.Server.Database.LorvirenDb())
            {
                return dbContext.Devices.Where(device => device.UserId == userId && device.IsDeleted == false && device.UniqueId == uniqueId).ToList();
            }
        }

        public static User ChangePassword(ChangePasswordMobileModel model)
        {
            // The code is checked first: it must match the normalised mobile, be under 48 hours
            // old and belong to an active user; otherwise "Code Invalid." is thrown before the
            // passwords are compared.
            var user = GetUserByMobileResetCode(model.Mobile, model.Code);
            
            if (user == null) throw new Exception("Code Invalid.");
            if (model.Password != model.ConfirmPassword) throw new Exception("Passwords do not match.");
            
            using (var dbContext = new LorvirenDb())
            {
                // Reloaded in this context so the edits are tracked. Clearing MobileResetCode
                // makes the SMS code single-use; a password under 5 characters throws before the
                // save, leaving the code in place.
                var updatedUser = dbContext.Users.Where(u => u.Id == user.Id).FirstOrDefault();

                updatedUser.MobileResetCode = null;
                SetPassword(updatedUser, model.Password);
                
                dbContext.SaveChanges();

                return updatedUser;
            }
        }

        public static User ChangePassword(ChangePasswordModel model)
        {
            // The emailed code must decode, be under 48 hours old and name the same username as
            // the form; then the passwords must match.
            var user = ParseEmailResetCode(model.Code);
            if (user == null)
            {
                throw new Exception("The specified username is invalid.");
            }
            if (user.Username != model.Username)
            {
                throw new Exception("The specified username doesn't match the claim code.");
            }
            if (model.Password != model.ConfirmPassword)
            {
                throw new Exception("Passwords do not match.");
            }
            using (var dbContext = new LorvirenDb())
            {
                // Looked up by username only; the reset flags set by ResetUser are left as they
                // are.
                var updatedUser = dbContext.Users.Where(u => u.Username == model.Username).FirstOrDefault();
                SetPassword(updatedUser, model.Password);
                dbContext.SaveChanges();
                return updatedUser;
            }
        }

        /// <summary>
        /// Set a user's presence to the best that they are available.
        /// </summary>
        /// <param name="userId"></param>
        public static void SetPresence(int userId)
        {
            // Starts from Offline and keeps the higher of the running value and each active
            // device's presence, in the order Offline < Idle < Busy < Active. Example: devices
            // Idle, Active, Busy give Offline to Idle to Active, and Busy does not lower it. No
            // active devices leaves Offline; a missing user means nothing is saved.
            using (var dbContext = new LorvirenDb())
            {
                var presence = Presence.Offline;
                var devices = dbContext.Devices.Where(device => device.UserId == userId && device.IsDeleted == false);
                if (devices.Count() > 0)
                {
                    foreach (var device in devices)
                    {
                        // ComparePresence returns 1 when the device's value ranks above the
                        // running one, so only upgrades are taken.
                        presence = (ComparePresence(presence, device.Presence) > 0) ? device.Presence : presence;
                        // don't break due to the fact that a user should only be able to get more online rather than less.
                    }
                }
                var user = dbContext.Users.Where(u => u.Id == userId).FirstOrDefault();
                if (user != null)
                {
                    user.Presence = presence;
                    dbContext.SaveChanges();
                }
            }
        }

        public static void SetPresence(int userId, Presence presence)
        {
            using (var dbContext = new LorvirenDb())
            {
                // Sets the value directly without consulting devices; an unknown id is ignored.
                var user = dbContext.Users.Where(u => u.Id == userId).FirstOrDefault();
                if (user != null)
                {
                    user.Presence = presence;
                    dbContext.SaveChanges();
                }
            }
        }

        internal static Presence GetPresence(int userId)
        {
            using (var dbContext = new LorvirenDb())
            {
                var user = dbContext.Users.Where(u => u.Id == userId).FirstOrDefault();
                if (user != null)
                {
                    return user.Presence;
                }
                // Unknown users read as Offline.
                return Presence.Offline;
            }
        }

        /// <summary>
        /// Checks two presence values for their priority.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns>1 if left > right, -1 if left < right, 0 if equal</returns>
        internal static int ComparePresence(Presence left, Presence right)
        {
            // By the branches below, 1 means right ranks above left in Offline < Idle < Busy <
            // Active, and -1 means right ranks below. Example: (Idle, Busy) gives 1 and (Busy,
            // Idle) gives -1. Any left of Offline with a different right gives 1, any left of
            // Active gives -1, and pairs no branch covers give 0.
            if (left == right)
            {
                return 0;
            }
            if (left == Presence.Offline
                || (left == Presence.Idle && (right == Presence.Busy || right == Presence.Active))
                || (left == Presence.Busy && right == Presence.Active))
            {
                return 1;
            }
            if ((left == Presence.Idle && right == Presence.Offline)
                || (left == Presence.Busy && (right == Presence.Offline || right == Presence.Idle))
                || left == Presence.Active)
            {
                return -1;
            }
            return 0;
        }

        public static User ToLocalUser(string externalUserSessionId, Lorviren.Cloud.Models.Binding.ImportUser dta)
        {
            // A blank username is rejected with ArgumentException before any database work.
            if (string.IsNullOrWhiteSpace(dta.Username))
            {
                throw new ArgumentException();
            }
            using (var dbContext = new LorvirenDb())
            {
                // Any existing row with the username, deleted or not, makes the import return null
                // rather than throw.
                var invalidUser = dbContext.Users.Where(u => u.Username == dta.Username).FirstOrDefault();
                if (invalidUser != null) //A user with this name already exists
                {
                    return null;
                }
                // The external session id must equal the State that CreateUserSync stored;
                // Credentials and its Server are included because the new user's company comes
                // from that server.
                var existingSync = dbContext.AuthSyncs.Include(s => s.Credentials.Server).Where(x => x.State == externalUserSessionId).FirstOrDefault();
                if (existingSync == null) //No sync waits under this state
                {
                    return null;
                }
                var credentials = existingSync.Credentials;
                var newUser = new User
                {
                    CompanyId = existingSync.Credentials.Server.CompanyId,
                    Username = dta.Username,
                    DisplayName = dta.DisplayName
                };
                // The pending sync is removed in the same save that creates the user; the second
                // save links the credentials to the user, whose Id exists only after the first
                // save.
                dbContext.Users.Add(newUser);
                dbContext.AuthSyncs.Remove(existingSync);
                dbContext.SaveChanges();
                credentials.UserId = newUser.Id;
                dbContext.SaveChanges();
                return newUser;
            }
        }

        public static AuthSync CreateUserSync(SupportServer server, string authKey, string token)
        {
            using (var dbContext = new LorvirenDb())
            {
                // State is a random GUID string that ToLocalUser later receives as
                // externalUserSessionId. The first save inserts both rows and assigns
                // Credentials.Id, and the second copies it into CredentialsId.
                var assoc = new AuthSync();
                assoc.Credentials = new Credentials
                {
                    ServerId = server.Id,
                    AuthKey = authKey,
                    AccessToken = token
                };
                assoc.State = Guid.NewGuid().ToString();
                dbContext.AuthSyncs.Add(assoc);
                dbContext.SaveChanges();
                assoc.CredentialsId = assoc.Credentials.Id;
                dbContext.SaveChanges();
                return assoc;
            }
        }

        public static bool UserIsInactive(User user)
        {
            // Null, soft-deleted and temporary users all count as inactive.
            return user == null || user.IsDeleted || user.Temporary;
        }

        public static bool UserIsActive(User user)
        {
            return !UserIsInactive(user);
        }

        public static bool UserInCompany(User user, Company company)
        {
            // The home company or any affiliation counts; Affiliations must be present with each
            // Company loaded, as GetUser provides.
            return user.CompanyId == company.Id || user.Affiliations.Any(a => a.Company.Id == company.Id);
        }

        public static bool UserNotInCompany(User user, Company company)
        {
            return !UserInCompany(user, company);
        }

        public static object BeforeGetEntityList(IQueryable<User> query, List<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // Inactive requesters get a query that matches nothing rather than an error.
            if (UserIsInactive(requestingUser))
            {
                return query.Where(q => false);
            }

            var includeIds = new List<int>(queryText.Count);

            // Numeric terms collect into an id list applied once as an OR; every other term adds
            // its own AND filter on username or display name, compared in lower case. Example:
            // ["12", "15", "ann"] returns users with Id 12 or 15 whose username or display name
            // contains "ann".
            foreach (string q in queryText)
            {
                int id = 0;
                if (int.TryParse(q, out id))
                {
                    includeIds.Add(id);
                }
                else
                {
                    string qTerm = q.ToLower();
                    query = query.Where(u => u.Username.ToLower().Contains(qTerm) ||
                                             u.DisplayName.ToLower().Contains(qTerm));
                }
            }

            if (includeIds.Count > 0)
            {
                query = query.Where(u => includeIds.Contains(u.Id));
            }

            // Company and Department are loaded with each user; AfterGetEntityList then replaces a
            // missing Department with Department.NONE.
            query = query.Include(u => u.Company).Include(u => u.Department);
            return query;
        }

        public static object AfterGetEntityList(List<User> result, List<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            foreach (User u in result) NormalizeUser(u);
            return result;
        }

        public static object GetDefaultEntity(int id, IQueryable<User> query, List<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // An id of 0 stands for the requesting user, provided it has a positive Id;
            // UNKNOWN_USER (Id 0) therefore gets null.
            return (id == 0 && requestingUser.Id > 0) ? requestingUser : null;
        }

        public static object BeforeGetEntity(IQueryable<User> query, IEnumerable<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // Same inactive test as UserIsInactive, giving an empty query.
            if (requestingUser == null || requestingUser.IsDeleted || requestingUser.Temporary)
            {
                return query.Where(q => false);
            }
            query = query.Include(u => u.Company).Include(u => u.Department);
            return query;
        }

        public static object AfterGetEntity(User result, List<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            return NormalizeUser(result);
        }

        private static Object NormalizeUser(User result)
        {
            // Replaces a null Department with Department.NONE so readers need no null check; the
            // entity is changed in place and returned.
            if (result.Department == null)
            {
                result.Department = Department.NONE;
            }
            return result;
        }

        public static object BeforeCreateEntity(User newUser, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // Creation is allowed only for admins of the new user's own company or for super
            // admins; otherwise null is returned instead of the entity.
            if (IsUserAllowedToModifyCompanyWithId(requestingUser, newUser.CompanyId))
            {
                // A password is optional; when given it must equal ConfirmPassword, and setting it
                // also marks the account non-temporary. A mismatch throws in the requester's
                // culture.
                if (!String.IsNullOrWhiteSpace(newUser.Password))
                {
                    if (newUser.Password.Equals(newUser.ConfirmPassword))
                    {
                        SetPassword(newUser, newUser.Password);
                        newUser.Temporary = false;
                    }
                    else
                    {
                        var culture = GetUserCulture(requestingUser).CultureInfo;

                        throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_user_password_donotmatch", culture, AuthenticationManager.CurrentIdentity));
                    }
                }

                // Non-positive department ids mean no department and become null.
                if (newUser.DepartmentId <= 0)
                {
                    newUser.DepartmentId = null;
                }

                // Only super admins can create super admins; the flag is forced off otherwise.
                if (!requestingUser.IsSuperAdmin)
                {
                    newUser.IsSuperAdmin = false;
                }

                return newUser;
            }
            return null;
        }

        public static object BeforeUpdateEntity(User existingUser, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // Permission is checked against the CompanyId the row had when loaded (its
            // OriginalValue), so changing CompanyId in the request cannot grant access. Users may
            // also always edit themselves.
            if (IsUserAllowedToModifyCompanyWithId(requestingUser, db.Entry(existingUser).Property(u => u.CompanyId).OriginalValue) || existingUser.Id == requestingUser.Id)
            {
                // A fresh copy from another context supplies the stored values used to restore
                // protected fields.
                var prevUserInfo = GetUser(existingUser.Id);

                // Runs before the restore below, so for restricted requesters DepartmentId is
                // overwritten with the stored value anyway.
                if (existingUser.DepartmentId <= 0)
                {
                    existingUser.DepartmentId = null;
                }

                // if ((we're an admin but also in a different company) OR we're not an admin at all) AND we're not a super admin
                if (((requestingUser.IsAdmin && existingUser.CompanyId != requestingUser.CompanyId) || !requestingUser.IsAdmin) && !requestingUser.IsSuperAdmin)
                {
                    // then admin properties cannot be changed.
                    existingUser.IsAdmin = prevUserInfo.IsAdmin;
                    existingUser.IsDoctor = prevUserInfo.IsDoctor;
                    existingUser.DepartmentId = prevUserInfo.DepartmentId;
                    existingUser.IsGlassesAdmin = prevUserInfo.IsGlassesAdmin;
                }

                // Only super admins may change IsSuperAdmin or move a user to another company; for
                // everyone else both revert.
                if (!requestingUser.IsSuperAdmin)
                {
                    existingUser.IsSuperAdmin = prevUserInfo.IsSuperAdmin;
                    existingUser.CompanyId = prevUserInfo.CompanyId;
                }
                
                // Same optional password rule as creation, except Temporary is left unchanged.
                if (!String.IsNullOrWhiteSpace(existingUser.Password))
                {
                    if (existingUser.Password.Equals(existingUser.ConfirmPassword))
                    {
                        SetPassword(existingUser, existingUser.Password);
                    }
                    else
                    {
                        var culture = GetUserCulture(requestingUser).CultureInfo;

                        throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_user_password_donotmatch", culture, AuthenticationManager.CurrentIdentity));
                    }
                }

                // The navigation objects are cleared before returning, leaving the id fields as
                // the only record of company and department on the returned entity.
                existingUser.Department = null;
                existingUser.Company = null;
                return existingUser;
            }
            return null;

        }

        public static object BeforeDeleteEntity(User existingUser, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // Deletion uses the entity's current CompanyId under the same admin or super-admin
            // rule; null refuses.
            if (IsUserAllowedToModifyCompanyWithId(requestingUser, existingUser.CompanyId))
            {
                return existingUser;
            }
            return null;
        }

        private static bool IsUserAllowedToModifyCompanyWithId(User requestingUser, int companyToChangeId)
        {
            // Null, soft-deleted and temporary requesters may modify nothing.
            if (requestingUser == null || requestingUser.IsDeleted == true || requestingUser.Temporary == true)
            {
                return false;
            }

            // does requesting user's company matches the company we're trying to modify? (note: admins can only modify users in their company)
            // or is requesting user SUPERADMIN (they can modify any company)
            if ((requestingUser.CompanyId == companyToChangeId && requestingUser.IsAdmin) ||
                requestingUser.IsSuperAdmin)
            {
                return true;
            }
            // Non-admins of the same company, and admins of other companies, fall through to
            // false.
            return false;
        }
    }
}
