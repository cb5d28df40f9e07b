/*
 * Holds the app's settings: per-instance server endpoints with private setters, static runtime
 * settings filled in by the static constructor, and constants for display formats, storage keys,
 * media parameters and window sizes. SettingsForConfigPreset resolves the endpoint strings for a
 * preset by starting from the standard values and overriding only what differs. The static
 * constructor runs before the first static member is used, so touching any setting also switches
 * the localization language. Static field initializers run before that constructor body, which is
 * why SelectedLanguage already holds English when it is passed to SwitchLanguage.
 */
using System;

using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Localizations;

namespace Lorviren.Cloud
{
    public class Configuration
    {
        public string LorvirenServer { get; private set; }
        public string CollageServer { get; private set; }
        public string IceLinkServer { get; private set; }
        public string IceLinkUserName { get; private set; }
        public string IceLinkPassword { get; private set; }

        /// <summary>
        /// Set to PRODUCTION in the static constructor; the protected setter lets a subclass
        /// replace it.
        /// </summary>
        public static ConfigPreset DefaultPreset { get; protected set; }
        /// <summary>
        /// Changing this later does not call SwitchLanguage again; only the static constructor
        /// applies it.
        /// </summary>
        public static SupportedLanguage SelectedLanguage = new SupportedLanguage(SupportedLanguage.SupportedLanguageISOCode.EN);
        
        /// <summary>
        /// Set to 15000 in the static constructor.
        /// </summary>
        public static int TimeoutMilliseconds { get; protected set; }
        /// <summary>
        /// Never assigned here, so it stays false unless a subclass sets it.
        /// </summary>
        public static bool DisableWebSockets { get; protected set; }

        // format time string values for displaying in UI
        public const string DATE_TIME_LOCAL_FORMAT = "yyyy-MM-dd hh:mm tt";
        /// <summary>
        /// "HH" is the 24-hour clock and there are no separators, so these strings sort
        /// chronologically as plain text.
        /// </summary>
        public const string DATE_TIME_FILE_FORMAT = "yyyyMMddHHmmss";
        public const string DATE_LOCAL_FORMAT = "yyyy-MM-dd";
        public const string DATE_EMR_FORMAT = "yyyyMMdd";     // hospital/EMR requested
        public const string TIME_EMR_FORMAT = "HHmmss";       // hospital/EMR requested
        public const string TIME_LOCAL_FORMAT = "hh:mm tt";

        public const string KEY_OPUS_ECHO = "opus.useEcho";
        public const string KEY_CHAT_HISTORY = "chat.history";
        public const string KEY_IMAGES = "images";

        public const string KEY_BIND_INSTANCE_ID = "mwc.instanceId";

        public const string KEY_VP8 = "VP8";
        public const string KEY_OPUS = "opus";

        public const int ERROR_TIMEOUT = 300;
        public const int AUTO_REFRESH_RATE = 60000;   // milliseconds

        public const int CALL_TIMEOUT_MS = 20000;     // milliseconds

        /// <summary>
        /// Taken as raw PCM together with the next two constants, one second is 48000 × 2 × 2 =
        /// 192000 bytes.
        /// </summary>
        public const int OPUS_CLOCK_RATE = 48000;
        public const int OPUS_CHANNELS = 2;
        public const int OPUS_BITS = 16;

        /// <summary>
        /// 960 × 720 is a 4:3 frame.
        /// </summary>
        public const int VIDEO_WIDTH = 960;
        public const int VIDEO_HEIGHT = 720;
        public const int VIDEO_FPS = 30;

        public const int CHILD_WINDOW_WIDTH = 960;
        public const int CHILD_WINDOW_HEIGHT = 720;

        /// <summary>
        /// Never assigned here, so it stays false, while FhirGateway is set to the loopback
        /// address.
        /// </summary>
        public static bool FhirGatewayEnabled { get; protected set; }
        public static string FhirGateway { get; protected set; }

        // [HockeyApp]
        public static string HockeyAppID { get; protected set; }
        public static string HockeyAppSparkleAppCastRSS { get; protected set; }

        //
        // Defaults 
        // 

        public const int SNAPSHOT_DURATION_SECONDS = 30;

        /// <summary>
        /// The TimeSpan arguments are hours, minutes and seconds, so this is five minutes.
        /// </summary>
        public static readonly TimeSpan BLUETOOTH_DEVICE_NO_LONGER_DETECTABLE_LIMIT = new TimeSpan(0, 5, 0);

        public const string DB_SQLITE = "lorviren.sqlite";

        public static Lorviren.Cloud.Enums.WorkspaceType WorkspaceTypeDefault
        {
            get
            {
                return WorkspaceType.PATIENT;
            }
        }

        public const string RestPath = "/rest.ashx";
        public const string WebsyncPath = "/websync.ashx";

        /// <summary>
        /// Every out parameter is assigned before the switch, as C# requires on each normal return.
        /// The cases override only servers and subdomain, so the IceLink user name and password are
        /// the same for every preset. An enum value with no matching case returns the standard
        /// values.
        /// </summary>
        public static void SettingsForConfigPreset(ConfigPreset preset, out string collageServer, out string lorvirenServer, out string icelinkServer, out string icelinkUsername, out string icelinkPassword, out string subdomain)
        {
            // standard
            collageServer = "https://api.telecare.example";
            lorvirenServer = "https://demo.clinicportal.example";
            icelinkServer = "icelink.telecare.example:3478";
            icelinkUsername = "test";
            icelinkPassword = "YOUR_ICELINK_PASSWORD";
            subdomain = "cloud";

            switch (preset)
            {
                // The collage server here is plain http on port 8080.
                case ConfigPreset.LOCAL:

                    collageServer = "http://dev-api.telecare.example:8080";
                    lorvirenServer = "https://demo.clinicportal.example";
                    icelinkServer = "localhost.telecare.example:3478";
                    subdomain = "localhost";

                    break;
                case ConfigPreset.ALPHA:

                    collageServer = "http://alpha-api.telecare.example";
                    lorvirenServer = "https://demo.clinicportal.example";
                    icelinkServer = "alpha-icelink.telecare.example:3478";
                    subdomain = "alpha-cloud";

                    break;
                case ConfigPreset.BETA:

                    collageServer = "http://beta-api.telecare.example";
                    lorvirenServer = "https://demo.clinicportal.example";
                    icelinkServer = "beta-icelink.telecare.example:3478";
                    subdomain = "beta-cloud";

                    break;
                // PRODUCTION keeps the standard values assigned above.
                case ConfigPreset.PRODUCTION:

                    // default settings
                    break;

                // Callers must supply CUSTOM values themselves; asking for them here throws.
                case ConfigPreset.CUSTOM:

                    throw new NotImplementedException("don't call this method for CUSTOM");
            }
        }


        static Configuration()
        {
            LocalizationUtils.SwitchLanguage(SelectedLanguage);
            FhirGateway = "127.0.0.1";
            TimeoutMilliseconds = 15000;
            HockeyAppID = "YOUR_HOCKEYAPP_APP_ID";

            DefaultPreset = ConfigPreset.PRODUCTION;

            HockeyAppID = "YOUR_HOCKEYAPP_APP_ID";

            // Must follow the assignment of HockeyAppID, because the ID is inserted into the feed
            // address.
            HockeyAppSparkleAppCastRSS = string.Format("https://rink.hockeyapp.net/api/2/apps/{0}.rss", HockeyAppID);
        }
    }
}
