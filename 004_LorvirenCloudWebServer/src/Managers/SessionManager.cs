/*
 * Manages collaboration sessions on top of the LorvirenDb context. It covers listing the sessions
 * a user may see, creating, joining, leaving and updating them, pinned sessions and the devices
 * shown in them, chat message logging and shared images. Every method opens and disposes its own
 * LorvirenDb, so returned entities are detached once the method returns. Visibility checks go
 * through GetSessionForUser, which reuses GetCurrentSessionsForUser, so changing that query
 * changes who may update a session or read and write its images. Periodic cleanup is split between
 * ExpireEmptySessions, which soft-deletes idle sessions, and DeleteInvalidInvitations, which
 * soft-deletes invitations pointing at deleted sessions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Helpers;
using Lorviren.Cloud.Web.I18n;
using log4net;
using Lorviren.Cloud.Models.UserNotifications;
using Lorviren.Cloud.Web.Extensions;
using System.Data.Entity;
using Lorviren.Cloud.Web.Server.Managers;
using Newtonsoft.Json;

namespace Lorviren.Cloud.Web.Server.Managers
{
    /// <summary>
    /// Stateless static facade; the only shared state is the lock object used while drawing session
    /// codes.
    /// </summary>
    public class SessionManager
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SessionManager));

        /// <summary>
        /// Serializes GenerateSessionId within this process, so two requests here cannot both check
        /// and pick the same free code.
        /// </summary>
        private static object SessionIdLocker = new object();

        /// <summary>
        /// Lists sessions the user created, sessions pinned by someone in the user's company, and
        /// sessions the user has an undeleted invitation to, ignoring start time.
        /// </summary>
        public static List<Session> GetCurrentSessionsForUser(int userId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                // If the user row is missing, companyId is the type's default and only the user's
                // own and invited sessions can match.
                var companyId = db.Users.Where(u => u.Id == userId).Select(u => u.CompanyId).FirstOrDefault();
                // Pinned sessions match on the creator's company, not on the session's own
                // CompanyId.
                var ownSessions = db.Sessions.Include(s => s.User).Include(s => s.Participants.Select(p => p.User)).Where(s => !s.IsDeleted && (s.UserId == userId || (s.Pinned && s.User.CompanyId == companyId))); //find any sessions that the user created or that are pinned in the user's company
                // Invitations to sessions the user created are excluded here because those
                // sessions already come from ownSessions.
                var invitedSessions = db.Invitations.Include(i => i.Session.User).Include(i => i.Session.Participants.Select(p => p.User)).Where(i => i.UserId == userId && !i.IsDeleted && !i.Session.IsDeleted && i.Session.UserId != userId).Select(i => i.Session); // find any sessions the user is invited to
                // Results are sorted newest start time first, then most recently modified, before
                // duplicates by Id are dropped.
                return ownSessions.Concat(invitedSessions).OrderByDescending(o => o.StartTime).ThenByDescending(o => o.ModifiedOn).DistinctBy(s => s.Id).Select(s =>
                {
                    // Inactive or deleted participants are filtered in memory on the returned
                    // objects; nothing is saved, since the context is disposed afterwards.
                    s.Participants = s.Participants.Where(p => p.Active && !p.IsDeleted).ToList();
                    return s;
                }).ToList();
            }
        }


        /// <summary>
        /// Like GetCurrentSessionsForUser, but limited to sessions that have started or are about
        /// to, with a config flag widening pinned public sessions beyond the user's company.
        /// </summary>
        public static List<Session> GetCurrentActiveSessions(int userId)
        {
            // An unset flag reads as false, so pinned public sessions are limited to the user's
            // own company by default.
            bool PinnedPublicSessionsViewableOutsideCompany = ConfigManager.Instance.PinnedPublicSessionsViewableOutsideCompany.GetValueOrDefault();

            var user = UserManager.GetUser(userId);

            // only return sessions without a start time or starting before the activation cutoff
            var startDateCutoff = Session.ScheduledSessionActivitionTime();

            using (LorvirenDb db = new LorvirenDb())
            {
                // Id subquery used as a shared filter by both queries below, so deletion and
                // start-time rules are stated once.
                var allSessions = db.Sessions.Where(session => !session.IsDeleted && (session.StartTime == null || session.StartTime < startDateCutoff)).Select(session => session.Id);

                // A session matches when the user created it, or it is pinned and public and
                // either the flag is on or its creator shares the user's company.
                var ownSessions = db.Sessions.Include(s => s.User).Include(s => s.Participants.Select(p => p.User)).Include(s => s.User.Company)
                        .Where(session =>
                            allSessions.Contains(session.Id) &&
                            (
                                 session.UserId == userId ||
                                 (session.Pinned && session.Public && PinnedPublicSessionsViewableOutsideCompany) ||
                                 (!PinnedPublicSessionsViewableOutsideCompany && session.Pinned && session.Public && session.User.CompanyId == user.CompanyId)
                            )
                        );

                // Unlike GetCurrentSessionsForUser, this does not skip sessions the user owns, so
                // the DistinctBy below is what removes those duplicates.
                var invitedSessions = db.Invitations.Include(i => i.Session.User).Include(i => i.Session.Participants.Select(p => p.User))
                    .Where(invitation => allSessions.Contains(invitation.SessionId) && !invitation.IsDeleted && invitation.UserId == userId)
                    .Select(invitation => invitation.Session); // find any sessions the user is invited to

                // ToList runs the SQL first, so de-duplication and participant filtering happen in
                // memory on the sorted list.
                return ownSessions.Concat(invitedSessions).OrderByDescending(o => o.StartTime).ThenByDescending(o => o.ModifiedOn).ToList().DistinctBy(s => s.Id).Select(s =>
                {
                    s.Participants = s.Participants.Where(p => p.Active && !p.IsDeleted).ToList();
                    return s;
                }).ToList();
            }
        }

        /// <summary>
        /// Returns null when the session is not among the user's visible sessions;
        /// UpdateSessionForUser, UpdateSharedImages and GetImages rely on this as their access
        /// check.
        /// </summary>
        public static Session GetSessionForUser(int userId, int sessionId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                return GetCurrentSessionsForUser(userId).Where(s => s.Id == sessionId).FirstOrDefault();
            }
        }

        public static Session CreateSessionForUser(int userId)
        {
            return CreateSessionForUser(userId, null);
        }

        /// <summary>
        /// A start time is kept only if it lies in the future; null or past values leave StartTime
        /// unset, so the session counts as immediately active.
        /// </summary>
        public static Session CreateSessionForUser(int userId, DateTime? startTime)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                Session session = new Session();
                // The code is drawn before the session is added, so the uniqueness check runs
                // against sessions already saved.
                session.SessionCode = GenerateSessionId(userId);
                session.UserId = userId;
                // CompanyId is copied from the creator at creation; UpdateSessionForUser can later
                // overwrite it.
                session.CompanyId = UserManager.GetUser(userId).CompanyId;
                if (startTime != null && startTime > DateTime.UtcNow)
                {
                    session.StartTime = startTime;
                }
                db.Sessions.Add(session);
                db.Entry(session).Reference(s => s.User).Load(); // Sessions.Create doesn't work since we already have a user object fetched
                // SaveChanges fills in the generated Id, which callers need for JoinSession and
                // invitations.
                db.SaveChanges();
                return session;
            }
        }

        /// <summary>
        /// Adds a new active participant row on every call; it does not look for an existing row
        /// for the same user and session.
        /// </summary>
        public static Participant JoinSession(int userId, int sessionId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                Participant participant = new Participant();
                participant.UserId = userId;
                participant.SessionId = sessionId;
                participant.Active = true;

                db.Participants.Add(participant);
                db.SaveChanges();
                return participant;
            }
        }

        /// <summary>
        /// Deactivates only the first active row found for the user, and returns null when the user
        /// has no active row in the session.
        /// </summary>
        public static Participant LeaveSession(int userId, int sessionId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                Participant participant = db.Participants.Where(p => p.UserId == userId && p.SessionId == sessionId && p.Active).FirstOrDefault();
                if (participant != null)
                {
                    participant.Active = false;
                    db.SaveChanges();
                    return participant;
                }
                return null;
            }
        }

        /// <summary>
        /// With the sharing flag on, every pinned undeleted session is returned whatever the
        /// subdomain; otherwise only those whose creator's company has this subdomain.
        /// </summary>
        public static List<Session> GetActivePinnedSessions(string subdomain)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                bool shared = ConfigManager.Instance.PinnedPublicSessionsViewableOutsideCompany ?? false;
                var results = db.Sessions.Include(s => s.Participants.Select(p => p.User)).Include(s => s.User).Where(session => !session.IsDeleted  && session.Pinned && (shared ? true : session.User.Company.Subdomain == subdomain));

                return results.ToList();
            }
        }

        /// <summary>
        /// Returns null unless the session exists and is pinned; deleted sessions are not excluded
        /// here.
        /// </summary>
        public static Session GetPinnedSession(int sessionId)
        {
            Log.InfoFormat("Getting Pinned Session For {0}", sessionId);

            using (LorvirenDb db = new LorvirenDb())
            {
                // Get the session
                Session session = db.Sessions.Include(s => s.Participants.Select(p => p.User)).Include(s => s.User).Where(s => s.Id == sessionId && s.Pinned).FirstOrDefault();
                if (session != null)
                {
                    if (session.Participants == null)
                    {
                        Log.InfoFormat("Session Participant for {0} is null", sessionId);
                        // An empty list is set so the Union below has something to merge into.
                        session.Participants = new List<Participant>();
                    }

                    //Go find the pinned devices that are in the session and add them to the session
                    try
                    {
                        // Device participants are added after the database load, so they appear in
                        // the result but are never saved as Participant rows.
                        var pinnedDevices = GetPinnedDeviceUsersForSession(sessionId);

                        Log.InfoFormat("Pinned Device Users for Session {0} is {1}", sessionId, pinnedDevices == null ? "Null" : "Not Null with " + pinnedDevices.Count + " items");
                        if (pinnedDevices != null && pinnedDevices.Count > 0)

                            session.Participants = session.Participants.Union(pinnedDevices).ToList();
                    }
                    catch (Exception ex)
                    {
                        // A failure to read devices is logged and swallowed, and the session is
                        // still returned with only its real participants.
                        Log.Error("GetPinnedDeviceUsersForSession", ex);
                    }

                    return session;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Sets the InSession flag that GetPinnedDeviceUsersForSession reads; an unknown device Id
        /// does nothing.
        /// </summary>
        public static void ActivatePinnedDevice(int deviceId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                var device = db.Devices.Where(devices => devices.Id == deviceId).FirstOrDefault();
                if (device != null)
                {
                    device.InSession = true;
                    db.SaveChanges();
                }
            }
        }
        /// <summary>
        /// Clears InSession so the device drops out of the pinned session's participant list; an
        /// unknown device Id does nothing.
        /// </summary>
        public static void DeactivatePinnedDevice(int deviceId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                var device = db.Devices.Where(devices => devices.Id == deviceId).FirstOrDefault();
                if (device != null)
                {
                    device.InSession = false;
                    db.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Builds in-memory Participant objects for devices pinned to this session that are flagged
        /// as in session.
        /// </summary>
        public static ICollection<Participant> GetPinnedDeviceUsersForSession(int sessionId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                // Get the device users that are in a session.
                List<Participant> participants = new List<Participant>();

                // InSession is nullable, so both HasValue and Value are tested; null counts as not
                // in session.
                var devicesInSession = db.Devices.Where(devices => devices.PinnedSessionId == sessionId && devices.InSession.HasValue && devices.InSession.Value);
                if (devicesInSession != null)
                {
                    foreach (var device in devicesInSession)
                    {
                        // Participant, user and user Id are all the negated device Id, for example
                        // device 7 becomes -7, with the device name shown as the username.
                        participants.Add(new Participant { Id = -device.Id, SessionId = sessionId, Active = device.InSession ?? false, UserId = -device.Id, User = new User { Id = -device.Id, Username = device.Name } });
                    }
                }

                return participants;
            }
        }

        /// <summary>
        /// Runs in two saved passes: first old active participants are marked inactive, then
        /// sessions with no active participants are soft-deleted.
        /// </summary>
        public static void ExpireEmptySessions(int sessionExpirationMinutes, int participantExpirationMinutes)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                try
                {
                    // For example, with participantExpirationMinutes 60 at 12:00, participants
                    // created before 11:00 are deactivated, however recently they were active.
                    DateTime maxParticipantAge = DateTime.UtcNow.AddMinutes(-participantExpirationMinutes);
                    var participants = db.Participants.Where(participant => participant.Active == true && participant.CreatedOn.HasValue && participant.CreatedOn.Value < maxParticipantAge);
                    foreach (Participant participant in participants)
                    {
                        participant.Active = false;
                    }
                    // Saving here is needed before the session query, because that query counts
                    // active participants in the database.
                    db.SaveChanges();

                    DateTime maxSessionAge = DateTime.UtcNow.AddMinutes(-sessionExpirationMinutes);
                    // Pinned sessions are never expired; a session's age comes from StartTime if
                    // set, otherwise from CreatedOn, and rows with neither are skipped.
                    var sessions = db.Sessions.Where(session => (session.Participants.Where(p => p.Active).Count() == 0) && session.IsDeleted == false  && session.Pinned == false && ((session.StartTime != null && session.StartTime.Value < maxSessionAge) || (session.StartTime == null && session.CreatedOn.HasValue && session.CreatedOn.Value < maxSessionAge)));
                    foreach (Session session in sessions)
                    {
                        session.IsDeleted = true;
                    }
                    db.SaveChanges();
                }
                catch (Exception ex)
                {
                    // Any failure is logged and not rethrown; if the first save succeeded, the
                    // participant changes stay saved.
                    Log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Draws random five-character codes up to 100 times, stopping at the first one not used by
        /// an undeleted session; codes of deleted sessions may be reused.
        /// </summary>
        private static string GenerateSessionId(int userId)
        {
            // Generate a randomized 5-digit number and ensure it doesn't exist in the DB already
            
            CultureInfo cultureInfo = UserManager.GetUserCulture(userId).CultureInfo;

            lock (SessionIdLocker)
            {
                int numTries = 0;
                using (LorvirenDb db = new LorvirenDb())
                {
                    string code = string.Empty;

                    while (numTries < 100)
                    {
                        code = StringHelpers.RandomNumberString(5);

                        Session session = db.Sessions.Where(s => s.SessionCode == code && s.IsDeleted == false).FirstOrDefault();
                        if (session == null)
                        {
                            break;
                        }
                        numTries++;
                    }
                    if (!string.IsNullOrEmpty(code))
                    {
                        return code;
                    }
                }
            }

            // Reached only when the code is still empty after the loop.
            throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_sesssion_cannotcreate", cultureInfo, AuthenticationManager.CurrentIdentity));
        }

        /// <summary>
        /// Resolves the sender before saving: an explicit sendingUserId wins, otherwise the
        /// message's UserId, otherwise a case-insensitive match on the attached username.
        /// </summary>
        public static void LogMessage(int sendingUserId, int sessionId, Lorviren.Cloud.Models.SessionMessage message)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                User user = null;
                if (sendingUserId == 0)
                {
                    if (message.User != null && !string.IsNullOrWhiteSpace(message.User.Username) && message.UserId == 0)
                    {
                        // Map to the acutal User object, shouldnt really require this in the future
                        user = db.Users.SingleOrDefault(u => u.Username.ToLower() == message.User.Username.ToLower());
                    }
                    else if (message.UserId != 0)
                    {
                        // Find may return null, in which case the message is saved with no User
                        // and keeps the UserId it arrived with.
                        user = db.Users.Find(message.UserId);
                    }
                }
                else
                {
                    // sessionId is not used here; the message must already carry its session.
                    user = db.Users.Find(sendingUserId);
                }

                // The message takes the user found here, never a user object sent with it.
                message.User = user;
                if (user != null)
                {
                    message.UserId = user.Id;
                }

                db.SessionMessages.Add(message);
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Returns undeleted messages oldest first, with the sender's User loaded since the context
        /// is disposed afterwards.
        /// </summary>
        public static List<SessionMessage> GetMessages(int sessionId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                return db.SessionMessages.Include("User").Where(m => m.SessionId == sessionId && !m.IsDeleted).OrderBy(m => m.CreatedOn).ToList();
            }
        }

        /// <summary>
        /// Soft-deletes the messages by setting IsDeleted, which GetMessages then hides.
        /// </summary>
        public static void DeleteSessionMessages(int sessionId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                var messages = db.SessionMessages.Where(m => m.SessionId == sessionId && !m.IsDeleted);
                foreach (SessionMessage message in messages)
                {
                    message.IsDeleted = true;
                }
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Soft-deletes live invitations whose session is deleted, for example after
        /// ExpireEmptySessions removed it.
        /// </summary>
        public static void DeleteInvalidInvitations()
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                var invitations = db.Invitations.Include(i => i.Session).Where(invitation => invitation.Session.IsDeleted && !invitation.IsDeleted);
                foreach (Invitation invitation in invitations)
                {
                    invitation.IsDeleted = true;                    
                }
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Only users who can see the session may update it; the entity is then reloaded in a new
        /// context so tracked changes save.
        /// </summary>
        public static Session UpdateSessionForUser(int userId, int sessionId, Session session)
        {
            Session currentSession = GetSessionForUser(userId, sessionId);
            if (currentSession != null)
            {
                using (LorvirenDb db = new LorvirenDb())
                {
                    Session dbSession = db.Sessions.Find(sessionId);
                    // Only Name, Pinned, Public and CompanyId are copied from the input; all other
                    // fields on it are ignored.
                    dbSession.Name = session.Name;
                    dbSession.Pinned = session.Pinned;
                    dbSession.Public = session.Public;
                    dbSession.CompanyId = session.CompanyId;
                    db.SaveChanges();
                    return dbSession;
                }
            }
            return null;
        }

        /// <summary>
        /// Applies one image command from a JSON packet to a session's stored files, after the same
        /// visibility check as GetSessionForUser.
        /// </summary>
        public static void UpdateSharedImages(int userId, int sessionId, string jsonObj)
        {
            try
            {
                using (LorvirenDb db = new LorvirenDb())
                {
                    //Make sure this user is part of the session!
                    var session = GetSessionForUser(userId, sessionId);
                    if (session != null)
                    {
                        //Lets determine what to do with the jsonObj. Deserialize.
                        var ImgPkt = JsonConvert.DeserializeObject<ImagePacket>(jsonObj);
                        ImageCommands ImageCommandEnum = ImageCommands.NewPic;
                        // Command text that does not parse to an ImageCommands value is silently
                        // ignored.
                        if (Enum.TryParse(ImgPkt.Command, out ImageCommandEnum))
                        {
                            switch (ImageCommandEnum)
                            {
                                case ImageCommands.NewPic:
                                    // A picture is stored once per session and ImgId; resending
                                    // the same ImgId does nothing.
                                    bool IsDuplicate = db.SessionFiles.Any(sf => sf.SessionId == sessionId && sf.UniqueIdentifier == ImgPkt.ImgId);
                                    if (!IsDuplicate)
                                    {
                                        db.SessionFiles.Add(new SessionFile
                                        {
                                            UserId = userId,
                                            SessionId = sessionId,
                                            UniqueIdentifier = ImgPkt.ImgId,
                                            File64 = ImgPkt.Data
                                        });
                                        db.SaveChanges();
                                    }                                    
                                    break;
                                case ImageCommands.FlushImg:
                                    // Flushing deletes the row outright rather than setting
                                    // IsDeleted.
                                    var session_file = db.SessionFiles.Where(sf => sf.SessionId == sessionId && sf.UniqueIdentifier == ImgPkt.ImgId).FirstOrDefault();
                                    if (session_file != null)
                                    {
                                        db.SessionFiles.Remove(session_file);
                                        db.SaveChanges();
                                    }                                        
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Bad JSON and database errors are logged and swallowed, so callers get no signal
                // that the command failed.
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Returns an empty list, not null, when the user cannot see the session.
        /// </summary>
        public static List<ImagePacket> GetImages(int userId, int sessionId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                var sessionFileList = new List<ImagePacket>();

                //Make sure this user is part of the session!
                if (GetSessionForUser(userId, sessionId) == null)
                {
                    return sessionFileList;
                }

                var sessionFiles = db.SessionFiles.Where(file => file.SessionId == sessionId && file.IsDeleted == false);
                // Newest files first; each is returned as a NewPic packet so a client can treat
                // stored images like newly shared ones.
                var ColList = sessionFiles.OrderByDescending(m => m.CreatedOn).ToList();
                foreach (var session_file in ColList)
                {
                    sessionFileList.Add(new Models.UserNotifications.ImagePacket {
                        Command = ImageCommands.NewPic.ToString(),
                        ImgId = session_file.UniqueIdentifier,
                        Data = session_file.File64
                    });
                }
                return sessionFileList;
            }
        }           
    }
}
