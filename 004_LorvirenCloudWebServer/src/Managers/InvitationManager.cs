/*
 * Invites a user by email to a session. It checks the session and the normalized address, and
 * registers a temporary account when no user matches. It then saves an Invitation row, may add the
 * invitee to the inviter's contacts, and emails a message whose wording depends on whether the
 * session is active. Subjects, bodies and calendar texts come from i18n resource keys, filled with
 * the placeholders from CreateSubs and rendered in the invitee's culture. Mail for a scheduled
 * session also carries an iCalendar event with an alarm. The invitation is saved before any email
 * goes out, so a failed send leaves it in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Day = DDay.iCal;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Web.I18n;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Network;
using System.Net.Mail;
using System.Net;
using System.Web;
using Lorviren.Cloud.Models.Binding;
namespace Lorviren.Cloud.Web.Server.Managers
{
	public class InvitationManager
	{
		/// <summary>
		/// These are resource keys, not message text: each is looked up by i18n.TranslatedString
		/// with the CreateSubs placeholders, and temporary and existing users get separate keys for
		/// active-session mail.
		/// </summary>
		private static string ActiveEmailBodyTempUser = "lorviren_cloud_invitationmanager_email_temporary_body";
		private static string ActiveEmailSubjectTempUser = "lorviren_cloud_invitation_active_email_temporaryuser_subject"; 
		private static string ActiveEmailBodyExistingUser = "lorviren_cloud_invitationmanager_email_existinguser_body";
		private static string ActiveEmailSubjectExistingUser = "lorviren_cloud_invitation_active_email_existinguser_subject";
		
		/// <summary>
		/// These are the keys for mail about sessions that are not active, plus the texts placed in
		/// the attached calendar event and its alarm.
		/// </summary>
		private static string ScheduledEMailSubjectTempUser = "lorviren_cloud_invitation_scheduled_email_temporaryuser_subject";
		private static string ScheduledEMailSubjectExistingUser = "lorviren_cloud_invitation_scheduled_email_existinguser_subject";
		private static string ScheduledEMailBodyTempUser = "lorviren_cloud_invitation_scheduled_email_temporaryuser_body";
		private static string ScheduledEMailBodyExistingUser = "lorviren_cloud_invitation_scheduled_email_existinguser_body";
		private static string ScheduledEMailCalendarTitle = "lorviren_cloud_invitation_scheduled_event_title";
		private static string ScheduledEMailCalendarAlarm = "lorviren_cloud_invitation_scheduled_event_alarm";
		private static string ScheduledEMailCalendarDescriptionHtml = "lorviren_cloud_invitation_scheduled_event_description_html";
		private static string ScheduledEMailCalendarDescriptionText = "lorviren_cloud_invitation_scheduled_event_description_text";

		/// <summary>
		/// This public overload always tries to add the invitee to the inviter's contacts.
		/// </summary>
		public static Invitation Invite(int currentUserId
			, int sessionId
			, string invitedUserEmail
			, string invitedUserDisplayName)
		{
			return Invite(currentUserId, sessionId, invitedUserEmail, invitedUserDisplayName, true);
		}
		
		/// <summary>
		/// Invites on behalf of the pinned session's owner rather than the caller, and adds no
		/// contact; transferringUserId only chooses the culture of the error raised when no pinned
		/// session is found.
		/// </summary>
		public static Invitation TransferInvite(int sessionId
			, string invitedUserEmail
			, string invitedUserDisplayName, int transferringUserId)
		{
			Session session = SessionManager.GetPinnedSession(sessionId);

			if (session != null)
			{
				return Invite(session.User.Id, sessionId, invitedUserEmail, invitedUserDisplayName, false);
			}
			throw new Exception(
			i18n.TranslatedString(
				"lorviren_cloud_exception_invalid_session_id",
				new Dictionary<string, string>
			{
				{
					"SessionId",
					sessionId
						.ToString()
				}
			},
				UserManager.GetUserCulture(transferringUserId).CultureInfo, AuthenticationManager.CurrentIdentity));
		}
		
		public static Invitation Invite(int currentUserId
									, int sessionId
									, string invitedUserEmail
									, string invitedUserDisplayName
									, bool addAsContact)
		{
			// A null result, for example a session that this user cannot reach, is reported as an
			// invalid session id in the inviter's culture.
			Session session = SessionManager.GetSessionForUser(currentUserId, sessionId);
			System.Globalization.CultureInfo invitingUserCulture =
					   UserManager.GetUserCulture(currentUserId).CultureInfo;
			if (session == null)
				throw new Exception(
						i18n.TranslatedString("lorviren_cloud_exception_invalid_session_id"
							, new Dictionary<string, string> {
								{"SessionId", sessionId.ToString()}
							}
							, invitingUserCulture, AuthenticationManager.CurrentIdentity));

			using (LorvirenDb db = new LorvirenDb())
			{
				invitedUserEmail = string.IsNullOrWhiteSpace(invitedUserEmail) ? string.Empty : invitedUserEmail.Trim().ToLower();

				if (!Email.IsValidEmail(invitedUserEmail))
					throw new InvalidOperationException(
				i18n.TranslatedString("lorviren_cloud_exception_invalid_email", invitingUserCulture, AuthenticationManager.CurrentIdentity));

				User invitingUser = db.Users.Include("Company").Where(u => u.Id == currentUserId).FirstOrDefault();



				// Matches the trimmed stored username against the normalized address. An existing
				// user keeps their stored display name when the one given is blank or just repeats
				// the address.
				User invitedUser = db.Users.Where(u => u.Username.Trim() == invitedUserEmail).FirstOrDefault();
				Invitation invitation;

				// If user doesn't exist
				if (invitedUser == null)
				{
					// A new invitee gets the address as display name when none was given, and a
					// random GUID password that is never sent; no claim-account mail goes out, and
					// the account is registered under the inviter's company subdomain.
					if (string.IsNullOrWhiteSpace(invitedUserDisplayName))
						invitedUserDisplayName = invitedUserEmail;

					string password = Guid.NewGuid().ToString();
				
					invitedUser = UserManager.RegisterUser(invitingUser, new RegisterModel()
					{
						Password = password,
						ConfirmPassword = password,
						DisplayName = invitedUserDisplayName,
						Username = invitedUserEmail,
						Subdomain = invitingUser.Company.Subdomain,
						SendClaimAccountEmail = false
					});
				}
				else if (string.IsNullOrWhiteSpace(invitedUserDisplayName) || invitedUserDisplayName.Trim().Equals(invitedUserEmail, StringComparison.OrdinalIgnoreCase))
					invitedUserDisplayName = invitedUser.DisplayName;
				
				invitation = new Invitation()
				{
					UserId = invitedUser.Id,
					SessionId = session.Id
				};

				// Saving here, before contacts and email, means later failures do not undo the
				// invitation; errors in the active-session send are only logged, while errors in
				// the future-session path reach the caller.
				db.Invitations.Add(invitation);
				db.SaveChanges();

				// Inviting one's own address adds no contact, and an existing contact with this
				// email is reused rather than duplicated.
				if (addAsContact && invitingUser.Username != invitedUserEmail)
				{
					Contact contact = ContactManager.FindContact(invitingUser.Id, invitedUserEmail);

					if (contact == null)
					{
						contact = new Contact ()
						{
							DisplayName = invitedUserDisplayName,
							ContactType = ContactType.Personal,
							OwnerUserId = invitingUser.Id,
							ContactDetails = new List<ContactDetail> 
							{ 
								new ContactDetail() 
								{ 
									TypeName = "email",
									Level1Name = "work",
									Value = invitedUserEmail
								}
							}
						};
						ContactManager.CreateContact(currentUserId, contact);
					}
				}
				
				// IsActive picks the template set: an active session gets a plain join mail, any
				// other session gets a mail with a calendar attachment.
				if (session.IsActive)
				{
					FM.Log.InfoFormat("Active session invite for: {0}"
						, invitedUserEmail);

					SendInviteForActiveSession(session, invitedUser, invitingUser);
				}
				else
				{
					FM.Log.InfoFormat("Future session invite for: {0}"
						, invitedUserEmail);

					SendInviteForFutureSession(session, invitedUser, invitingUser);
				}

				return invitation;
			}
		}


		
		/// <summary>
		/// Builds the placeholder values shared by every template: link parts (scheme, and company
		/// subdomain plus TLD), the inviter's name, the URL-encoded username, the session id and
		/// code, an email code for temporary users, and the formatted start time when one is set.
		/// </summary>
		public static Dictionary<string, string> CreateSubs(Session session
			, User invitedUser
			, User invitingUser)
		{
			Dictionary<string, string> res = new Dictionary<string, string>
				{
					{"Scheme", ConfigManager.Instance.Scheme},
					{"Domain",  invitingUser.Company.Subdomain + ConfigManager.Instance.TLD},
					{"InvitedBy", invitingUser.DisplayName},
					{"Username", HttpUtility.UrlEncode(invitedUser.Username)},
					{"SessionId", session.Id.ToString()},
					{"SessionCode", session.SessionCode.ToString()}
				};

			if (invitedUser.Temporary)
			{
				// Only temporary accounts get a Code entry, generated from the current UTC time.
				string code = UserManager.GetEmailCode(invitedUser, DateTime.UtcNow);
				res.Add("Code", code);
			}

			if (session.StartTime != null)
			{ 
				DateTime startTime = session.StartTime.Value;
				string tz = invitedUser.PreferredTimezone;
				TimeZoneInfo info;

				// A blank or "UTC" preference, and any zone id that cannot be found or converted,
				// falls back to RFC1123 UTC text via setDefaultStartTime.
				if (string.IsNullOrWhiteSpace(tz) || tz.Equals("UTC"))
				{
					setDefaultStartTime(res, startTime); 
				}
				else 
				{
					try
					{
						info = TimeZoneInfo.FindSystemTimeZoneById(tz);
						startTime = TimeZoneInfo.ConvertTime(startTime, info);
						// The time is rendered as weekday, day, month, year and 24-hour time,
						// followed by the zone's daylight or standard name, whichever applies at
						// that moment.
						res.Add("StartTime", startTime.ToString("ddd, dd MMM yyyy HH':'mm':'ss ") +  (info.IsDaylightSavingTime(startTime) ? info.DaylightName : info.StandardName));
					}
					catch
					{
						setDefaultStartTime(res, startTime);
					}
				}
			}

			return res;
		}

		private static void setDefaultStartTime(Dictionary<string,string> res, DateTime local)
		{
			// ToUniversalTime treats an Unspecified-kind value as local server time and leaves a
			// Utc-kind value unchanged; "R" gives RFC1123 text ending in GMT.
			local = local.ToUniversalTime(); 
			res.Add("StartTime", local.ToString("R"));
		}

		private static void SendInviteForFutureSession(Session session
								, User invitedUser
								, User invitingUser)
		{
			FM.Log.InfoFormat("SendInviteForFutureSession ({0}, {1}, {2})"
								, session.Id.ToString()
								, invitedUser.Username
								, invitingUser.Username);

			System.Globalization.CultureInfo invitingUserCulture =
						   UserManager.GetUserCulture(invitingUser.Id).CultureInfo;

			System.Globalization.CultureInfo invitedUserCulture =
						   UserManager.GetUserCulture(invitedUser.Id).CultureInfo;

			// Guards against being called for an active session, which has its own template set.
			if (session.IsActive)
				throw new Exception(
						i18n.TranslatedString("lorviren_cloud_exception_invalid_session_date", invitingUserCulture, AuthenticationManager.CurrentIdentity));



			// The calendar event builds its own placeholder set through a separate CreateSubs
			// call.
			Day.iCalendar eCal = CreateCalendarEvent(session, invitedUser, invitingUser);
			
			Dictionary<string, string> subs = CreateSubs(session, invitedUser, invitingUser);

			string body = (invitedUser.Temporary) ? ScheduledEMailBodyTempUser : ScheduledEMailBodyExistingUser;
			string subject = (invitedUser.Temporary) ? ScheduledEMailSubjectTempUser : ScheduledEMailSubjectExistingUser;
						
			string text = i18n.TranslatedString(body, subs, invitedUserCulture, AuthenticationManager.CurrentIdentity);
			string title = i18n.TranslatedString(subject, subs,  invitedUserCulture, AuthenticationManager.CurrentIdentity);

			Email email = new Email(title, text)
			{
				Calendar = eCal
			};

			// The invitee's username is their email address and serves as the recipient.
			email.Send(invitedUser.Username);

			FM.Log.Info("SendInviteForFutureSession - email sent!");
		}

		
		
		private static Day.iCalendar CreateCalendarEvent(Session session
			, User invitedUser
			, User invitingUser)
		{
			System.Globalization.CultureInfo invitedUserCulture =
						   UserManager.GetUserCulture(invitedUser.Id).CultureInfo;
			Dictionary<string, string> subs = CreateSubs(session, invitedUser, invitingUser);

			Day.iCalendar eCal = new Day.iCalendar();
			eCal.Version = "2.0";
			var evt = eCal.Create<Day.Event>();
			evt.Summary = i18n.TranslatedString(ScheduledEMailCalendarTitle, subs, invitedUserCulture, AuthenticationManager.CurrentIdentity);
			// StartTime must have a value; a null start time throws here.
			evt.Start = new Day.iCalDateTime(session.StartTime.Value);
			// The event lasts 30 minutes, and the alarm below fires 270 seconds, that is 4.5
			// minutes, before the start.
			evt.Duration = TimeSpan.FromMinutes(30);
			evt.Description = i18n.TranslatedString(ScheduledEMailCalendarDescriptionText, subs, invitedUserCulture, AuthenticationManager.CurrentIdentity);
			evt.Organizer = new Day.Organizer(invitingUser.Username);
			evt.Organizer.CommonName = invitingUser.DisplayName;
			
			// X-ALT-DESC carries an HTML description next to the plain-text Description.
			Day.CalendarProperty property = new Day.CalendarProperty("X-ALT-DESC");
			property.AddParameter("FMTTYPE", "text/html");
			property.Value = i18n.TranslatedString(ScheduledEMailCalendarDescriptionHtml, subs, invitedUserCulture, AuthenticationManager.CurrentIdentity);
			evt.AddProperty(property);
			
			var alarm = eCal.Create<Day.Alarm>();
			alarm.Trigger = new Day.Trigger(TimeSpan.FromSeconds(-270));
			alarm.Action = Day.AlarmAction.Display;
			alarm.Description = i18n.TranslatedString(ScheduledEMailCalendarAlarm, subs, invitedUserCulture, AuthenticationManager.CurrentIdentity);
			evt.Alarms.Add(alarm);

			return eCal;
		}
		
		private static void SendInviteForActiveSession(Session session
			  , User invitedUser
			  , User invitingUser)
		{
			// Any failure while rendering, sending or notifying is logged and swallowed, so Invite
			// still returns the saved invitation.
			try
			{
				System.Globalization.CultureInfo invitedUserCulture =
				   UserManager.GetUserCulture(invitedUser.Id).CultureInfo;

				Dictionary<string, string> subs = CreateSubs(session, invitedUser, invitingUser);
				
				string emailBody = (invitedUser.Temporary) ? ActiveEmailBodyTempUser : ActiveEmailBodyExistingUser;
				string emailSubject = (invitedUser.Temporary) ? ActiveEmailSubjectTempUser : ActiveEmailSubjectExistingUser;

				string text = i18n.TranslatedString(emailBody
							   , subs
							   , invitedUserCulture, AuthenticationManager.CurrentIdentity);
				string title = i18n.TranslatedString(emailSubject
								, subs
								, invitedUserCulture, AuthenticationManager.CurrentIdentity);


				Email email = new Email(title, text);
				email.Send(invitedUser.Username);

				// Only existing accounts also receive an in-app notification.
				if (!invitedUser.Temporary)
				{
					NotificationManager.Instance
						.SessionInvitation(invitingUser, invitedUser, session.Id.ToString(), session.SessionCode);
				}
			}
			catch (Exception ex)
			{
				FM.Log.Error(ex.Message, ex);
			}
		}
	}
}
