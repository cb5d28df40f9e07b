namespace Lorviren.Cloud.Web.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lorviren.Cloud.Web.Properties.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string lorviren_authentication_failure {
            get {
                return ResourceManager.GetString("lorviren_authentication_failure", resourceCulture);
            }
        }
        
        internal static string lorviren_authentication_not_authenticated {
            get {
                return ResourceManager.GetString("lorviren_authentication_not_authenticated", resourceCulture);
            }
        }
        
        internal static string lorviren_buddygrid_column_icon_title {
            get {
                return ResourceManager.GetString("lorviren_buddygrid_column_icon_title", resourceCulture);
            }
        }
        
        internal static string lorviren_buddygrid_column_name_title {
            get {
                return ResourceManager.GetString("lorviren_buddygrid_column_name_title", resourceCulture);
            }
        }
        
        internal static string lorviren_buddygrid_column_presence_title {
            get {
                return ResourceManager.GetString("lorviren_buddygrid_column_presence_title", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_agents_error_none {
            get {
                return ResourceManager.GetString("lorviren_chat_agents_error_none", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_connecting_time {
            get {
                return ResourceManager.GetString("lorviren_chat_connecting_time", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_create_error_message {
            get {
                return ResourceManager.GetString("lorviren_chat_create_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_join_error_message {
            get {
                return ResourceManager.GetString("lorviren_chat_join_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_leave_message {
            get {
                return ResourceManager.GetString("lorviren_chat_leave_message", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_me_displayName {
            get {
                return ResourceManager.GetString("lorviren_chat_me_displayName", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_notice_endChat_message {
            get {
                return ResourceManager.GetString("lorviren_chat_notice_endChat_message", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_notice_endChat_status {
            get {
                return ResourceManager.GetString("lorviren_chat_notice_endChat_status", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_notice_error_message {
            get {
                return ResourceManager.GetString("lorviren_chat_notice_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_notice_videoEnd_message {
            get {
                return ResourceManager.GetString("lorviren_chat_notice_videoEnd_message", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_notice_videoStart_message {
            get {
                return ResourceManager.GetString("lorviren_chat_notice_videoStart_message", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_status_singular_message {
            get {
                return ResourceManager.GetString("lorviren_chat_status_singular_message", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_userlist_join_separator {
            get {
                return ResourceManager.GetString("lorviren_chat_userlist_join_separator", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_video_join_error_message {
            get {
                return ResourceManager.GetString("lorviren_chat_video_join_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_video_leave_error_message {
            get {
                return ResourceManager.GetString("lorviren_chat_video_leave_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_video_media_error_message {
            get {
                return ResourceManager.GetString("lorviren_chat_video_media_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_chat_video_media_error_title {
            get {
                return ResourceManager.GetString("lorviren_chat_video_media_error_title", resourceCulture);
            }
        }
        
        internal static string lorviren_claim_button_positive_label {
            get {
                return ResourceManager.GetString("lorviren_claim_button_positive_label", resourceCulture);
            }
        }
        
        internal static string lorviren_claim_invalid_user {
            get {
                return ResourceManager.GetString("lorviren_claim_invalid_user", resourceCulture);
            }
        }
        
        internal static string lorviren_claim_missing {
            get {
                return ResourceManager.GetString("lorviren_claim_missing", resourceCulture);
            }
        }
        
        internal static string lorviren_claim_perform_mask_message {
            get {
                return ResourceManager.GetString("lorviren_claim_perform_mask_message", resourceCulture);
            }
        }
        
        internal static string lorviren_claim_unexpected {
            get {
                return ResourceManager.GetString("lorviren_claim_unexpected", resourceCulture);
            }
        }
        
        internal static string lorviren_claim_window_title {
            get {
                return ResourceManager.GetString("lorviren_claim_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_access_violation {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_access_violation", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_invalid_email {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_invalid_email", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_invalid_session_date {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_invalid_session_date", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_invalid_session_id {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_invalid_session_id", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_invalid_username {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_invalid_username", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_sesssion_cannotcreate {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_sesssion_cannotcreate", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_subdomain_available {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_subdomain_available", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_subdomain_not_available {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_subdomain_not_available", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_user_company_unknown {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_user_company_unknown", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_user_mobile_notfound {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_user_mobile_notfound", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_user_notfound {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_user_notfound", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_user_password_donotmatch {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_user_password_donotmatch", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_user_temporary {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_user_temporary", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_user_unknown {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_user_unknown", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_user_username_invalid {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_user_username_invalid", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_exception_user_username_taken {
            get {
                return ResourceManager.GetString("lorviren_cloud_exception_user_username_taken", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_invitation_active_email_existinguser_subject {
            get {
                return ResourceManager.GetString("lorviren_cloud_invitation_active_email_existinguser_subject", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_invitation_active_email_temporaryuser_subject {
            get {
                return ResourceManager.GetString("lorviren_cloud_invitation_active_email_temporaryuser_subject", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_invitation_scheduled_email_existinguser_body {
            get {
                return ResourceManager.GetString("lorviren_cloud_invitation_scheduled_email_existinguser_body", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_invitation_scheduled_email_existinguser_subject {
            get {
                return ResourceManager.GetString("lorviren_cloud_invitation_scheduled_email_existinguser_subject", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_invitation_scheduled_email_temporaryuser_body {
            get {
                return ResourceManager.GetString("lorviren_cloud_invitation_scheduled_email_temporaryuser_body", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_invitation_scheduled_email_temporaryuser_subject {
            get {
                return ResourceManager.GetString("lorviren_cloud_invitation_scheduled_email_temporaryuser_subject", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_invitation_scheduled_event_alarm {
            get {
                return ResourceManager.GetString("lorviren_cloud_invitation_scheduled_event_alarm", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_invitation_scheduled_event_description_html {
            get {
                return ResourceManager.GetString("lorviren_cloud_invitation_scheduled_event_description_html", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_invitation_scheduled_event_description_text {
            get {
                return ResourceManager.GetString("lorviren_cloud_invitation_scheduled_event_description_text", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_invitation_scheduled_event_title {
            get {
                return ResourceManager.GetString("lorviren_cloud_invitation_scheduled_event_title", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_invitationmanager_email_existinguser_body {
            get {
                return ResourceManager.GetString("lorviren_cloud_invitationmanager_email_existinguser_body", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_invitationmanager_email_temporary_body {
            get {
                return ResourceManager.GetString("lorviren_cloud_invitationmanager_email_temporary_body", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_notificationmanager_internalchat_message_default {
            get {
                return ResourceManager.GetString("lorviren_cloud_notificationmanager_internalchat_message_default", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_notificationmanager_internalchat_message_internalchatfile {
            get {
                return ResourceManager.GetString("lorviren_cloud_notificationmanager_internalchat_message_internalchatfile", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_notificationmanager_internalchat_message_internalchatmessage {
            get {
                return ResourceManager.GetString("lorviren_cloud_notificationmanager_internalchat_message_internalchatmessage", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_notificationmanager_internalchat_message_internalchatvideo {
            get {
                return ResourceManager.GetString("lorviren_cloud_notificationmanager_internalchat_message_internalchatvideo", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_user_new_email_body {
            get {
                return ResourceManager.GetString("lorviren_cloud_user_new_email_body", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_user_new_email_self_body {
            get {
                return ResourceManager.GetString("lorviren_cloud_user_new_email_self_body", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_user_new_email_self_subject {
            get {
                return ResourceManager.GetString("lorviren_cloud_user_new_email_self_subject", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_user_new_email_subject {
            get {
                return ResourceManager.GetString("lorviren_cloud_user_new_email_subject", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_user_reset_email_body {
            get {
                return ResourceManager.GetString("lorviren_cloud_user_reset_email_body", resourceCulture);
            }
        }
        
        internal static string lorviren_cloud_user_reset_email_subject {
            get {
                return ResourceManager.GetString("lorviren_cloud_user_reset_email_subject", resourceCulture);
            }
        }
        
        internal static string lorviren_common_account_existing_question {
            get {
                return ResourceManager.GetString("lorviren_common_account_existing_question", resourceCulture);
            }
        }
        
        internal static string lorviren_common_button_negative_label {
            get {
                return ResourceManager.GetString("lorviren_common_button_negative_label", resourceCulture);
            }
        }
        
        internal static string lorviren_common_button_positive_label {
            get {
                return ResourceManager.GetString("lorviren_common_button_positive_label", resourceCulture);
            }
        }
        
        internal static string lorviren_common_comming_soon {
            get {
                return ResourceManager.GetString("lorviren_common_comming_soon", resourceCulture);
            }
        }
        
        internal static string lorviren_common_error_label {
            get {
                return ResourceManager.GetString("lorviren_common_error_label", resourceCulture);
            }
        }
        
        internal static string lorviren_common_loading {
            get {
                return ResourceManager.GetString("lorviren_common_loading", resourceCulture);
            }
        }
        
        internal static string lorviren_common_websync_streamfailure_message {
            get {
                return ResourceManager.GetString("lorviren_common_websync_streamfailure_message", resourceCulture);
            }
        }
        
        internal static string lorviren_contact_create_and_invite_button_positive_label {
            get {
                return ResourceManager.GetString("lorviren_contact_create_and_invite_button_positive_label", resourceCulture);
            }
        }
        
        internal static string lorviren_contact_create_and_invite_window_title {
            get {
                return ResourceManager.GetString("lorviren_contact_create_and_invite_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_create_button_positive_label {
            get {
                return ResourceManager.GetString("lorviren_create_button_positive_label", resourceCulture);
            }
        }
        
        internal static string lorviren_create_success_callToAction {
            get {
                return ResourceManager.GetString("lorviren_create_success_callToAction", resourceCulture);
            }
        }
        
        internal static string lorviren_create_success_message {
            get {
                return ResourceManager.GetString("lorviren_create_success_message", resourceCulture);
            }
        }
        
        internal static string lorviren_create_success_title {
            get {
                return ResourceManager.GetString("lorviren_create_success_title", resourceCulture);
            }
        }
        
        internal static string lorviren_create_window_title {
            get {
                return ResourceManager.GetString("lorviren_create_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_datetime_format {
            get {
                return ResourceManager.GetString("lorviren_datetime_format", resourceCulture);
            }
        }
        
        internal static string lorviren_evisit_title {
            get {
                return ResourceManager.GetString("lorviren_evisit_title", resourceCulture);
            }
        }
        
        internal static string lorviren_evisit_transfer_message {
            get {
                return ResourceManager.GetString("lorviren_evisit_transfer_message", resourceCulture);
            }
        }
        
        internal static string lorviren_evisit_transfer_message_temporary {
            get {
                return ResourceManager.GetString("lorviren_evisit_transfer_message_temporary", resourceCulture);
            }
        }
        
        internal static string lorviren_evisit_transfer_session_intro {
            get {
                return ResourceManager.GetString("lorviren_evisit_transfer_session_intro", resourceCulture);
            }
        }
        
        internal static string lorviren_evisit_transfer_session_transcript_end {
            get {
                return ResourceManager.GetString("lorviren_evisit_transfer_session_transcript_end", resourceCulture);
            }
        }
        
        internal static string lorviren_evisit_transfer_session_transcript_start {
            get {
                return ResourceManager.GetString("lorviren_evisit_transfer_session_transcript_start", resourceCulture);
            }
        }
        
        internal static string lorviren_join_desktop_launch {
            get {
                return ResourceManager.GetString("lorviren_join_desktop_launch", resourceCulture);
            }
        }
        
        internal static string lorviren_join_mobile_launch {
            get {
                return ResourceManager.GetString("lorviren_join_mobile_launch", resourceCulture);
            }
        }
        
        internal static string lorviren_join_mobile_window_title {
            get {
                return ResourceManager.GetString("lorviren_join_mobile_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_join_web_launch {
            get {
                return ResourceManager.GetString("lorviren_join_web_launch", resourceCulture);
            }
        }
        
        internal static string lorviren_join_window_title {
            get {
                return ResourceManager.GetString("lorviren_join_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_login_button_create_label {
            get {
                return ResourceManager.GetString("lorviren_login_button_create_label", resourceCulture);
            }
        }
        
        internal static string lorviren_login_button_positive_label {
            get {
                return ResourceManager.GetString("lorviren_login_button_positive_label", resourceCulture);
            }
        }
        
        internal static string lorviren_login_button_reset_label {
            get {
                return ResourceManager.GetString("lorviren_login_button_reset_label", resourceCulture);
            }
        }
        
        internal static string lorviren_login_perform_mask_message {
            get {
                return ResourceManager.GetString("lorviren_login_perform_mask_message", resourceCulture);
            }
        }
        
        internal static string lorviren_login_window_title {
            get {
                return ResourceManager.GetString("lorviren_login_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_logout_dialog_message {
            get {
                return ResourceManager.GetString("lorviren_logout_dialog_message", resourceCulture);
            }
        }
        
        internal static string lorviren_logout_dialog_title {
            get {
                return ResourceManager.GetString("lorviren_logout_dialog_title", resourceCulture);
            }
        }
        
        internal static string lorviren_manageusers_window_title {
            get {
                return ResourceManager.GetString("lorviren_manageusers_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_password_unexpected {
            get {
                return ResourceManager.GetString("lorviren_password_unexpected", resourceCulture);
            }
        }
        
        internal static string lorviren_reset_button_reset_label {
            get {
                return ResourceManager.GetString("lorviren_reset_button_reset_label", resourceCulture);
            }
        }
        
        internal static string lorviren_reset_button_save_label {
            get {
                return ResourceManager.GetString("lorviren_reset_button_save_label", resourceCulture);
            }
        }
        
        internal static string lorviren_reset_invalid_user {
            get {
                return ResourceManager.GetString("lorviren_reset_invalid_user", resourceCulture);
            }
        }
        
        internal static string lorviren_reset_missing {
            get {
                return ResourceManager.GetString("lorviren_reset_missing", resourceCulture);
            }
        }
        
        internal static string lorviren_reset_perform_mask_message {
            get {
                return ResourceManager.GetString("lorviren_reset_perform_mask_message", resourceCulture);
            }
        }
        
        internal static string lorviren_reset_success_message {
            get {
                return ResourceManager.GetString("lorviren_reset_success_message", resourceCulture);
            }
        }
        
        internal static string lorviren_reset_success_title {
            get {
                return ResourceManager.GetString("lorviren_reset_success_title", resourceCulture);
            }
        }
        
        internal static string lorviren_reset_temporary {
            get {
                return ResourceManager.GetString("lorviren_reset_temporary", resourceCulture);
            }
        }
        
        internal static string lorviren_reset_window_title {
            get {
                return ResourceManager.GetString("lorviren_reset_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_restproxy_unknown_error_message {
            get {
                return ResourceManager.GetString("lorviren_restproxy_unknown_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_sessiontimeout_dialog_message {
            get {
                return ResourceManager.GetString("lorviren_sessiontimeout_dialog_message", resourceCulture);
            }
        }
        
        internal static string lorviren_sessiontimeout_dialog_progressCountdown {
            get {
                return ResourceManager.GetString("lorviren_sessiontimeout_dialog_progressCountdown", resourceCulture);
            }
        }
        
        internal static string lorviren_sessiontimeout_dialog_progressText {
            get {
                return ResourceManager.GetString("lorviren_sessiontimeout_dialog_progressText", resourceCulture);
            }
        }
        
        internal static string lorviren_sessiontimeout_dialog_title {
            get {
                return ResourceManager.GetString("lorviren_sessiontimeout_dialog_title", resourceCulture);
            }
        }
        
        internal static string lorviren_settings_button_negative_label {
            get {
                return ResourceManager.GetString("lorviren_settings_button_negative_label", resourceCulture);
            }
        }
        
        internal static string lorviren_settings_button_positive_label {
            get {
                return ResourceManager.GetString("lorviren_settings_button_positive_label", resourceCulture);
            }
        }
        
        internal static string lorviren_settings_error_message {
            get {
                return ResourceManager.GetString("lorviren_settings_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_settings_error_title {
            get {
                return ResourceManager.GetString("lorviren_settings_error_title", resourceCulture);
            }
        }
        
        internal static string lorviren_settings_perform_mask_message {
            get {
                return ResourceManager.GetString("lorviren_settings_perform_mask_message", resourceCulture);
            }
        }
        
        internal static string lorviren_settings_window_title {
            get {
                return ResourceManager.GetString("lorviren_settings_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_signup_email_step1_body {
            get {
                return ResourceManager.GetString("lorviren_signup_email_step1_body", resourceCulture);
            }
        }
        
        internal static string lorviren_signup_email_step1_subject {
            get {
                return ResourceManager.GetString("lorviren_signup_email_step1_subject", resourceCulture);
            }
        }
        
        internal static string lorviren_signup_email_step2_body {
            get {
                return ResourceManager.GetString("lorviren_signup_email_step2_body", resourceCulture);
            }
        }
        
        internal static string lorviren_signup_email_step2_subject {
            get {
                return ResourceManager.GetString("lorviren_signup_email_step2_subject", resourceCulture);
            }
        }
        
        internal static string lorviren_signup_email_step3_body {
            get {
                return ResourceManager.GetString("lorviren_signup_email_step3_body", resourceCulture);
            }
        }
        
        internal static string lorviren_signup_email_step3_subject {
            get {
                return ResourceManager.GetString("lorviren_signup_email_step3_subject", resourceCulture);
            }
        }
        
        internal static string lorviren_sms_reset {
            get {
                return ResourceManager.GetString("lorviren_sms_reset", resourceCulture);
            }
        }
        
        internal static string lorviren_user_displayname_label {
            get {
                return ResourceManager.GetString("lorviren_user_displayname_label", resourceCulture);
            }
        }
        
        internal static string lorviren_user_email_label {
            get {
                return ResourceManager.GetString("lorviren_user_email_label", resourceCulture);
            }
        }
        
        internal static string lorviren_user_password_confirm_label {
            get {
                return ResourceManager.GetString("lorviren_user_password_confirm_label", resourceCulture);
            }
        }
        
        internal static string lorviren_user_password_label {
            get {
                return ResourceManager.GetString("lorviren_user_password_label", resourceCulture);
            }
        }
        
        internal static string lorviren_user_tracking_label {
            get {
                return ResourceManager.GetString("lorviren_user_tracking_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_browser_toolbar_go_title {
            get {
                return ResourceManager.GetString("lorviren_view_browser_toolbar_go_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_browser_toolbar_refresh_title {
            get {
                return ResourceManager.GetString("lorviren_view_browser_toolbar_refresh_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_browser_toolbar_url_placeholder {
            get {
                return ResourceManager.GetString("lorviren_view_browser_toolbar_url_placeholder", resourceCulture);
            }
        }
        
        internal static string lorviren_view_buddylist_action_add_failure_message {
            get {
                return ResourceManager.GetString("lorviren_view_buddylist_action_add_failure_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_buddylist_action_add_failure_title {
            get {
                return ResourceManager.GetString("lorviren_view_buddylist_action_add_failure_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_buddylist_action_add_success_message {
            get {
                return ResourceManager.GetString("lorviren_view_buddylist_action_add_success_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_buddylist_action_receiveVideo_confirm_Message {
            get {
                return ResourceManager.GetString("lorviren_view_buddylist_action_receiveVideo_confirm_Message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_buddylist_action_receiveVideo_confirm_title {
            get {
                return ResourceManager.GetString("lorviren_view_buddylist_action_receiveVideo_confirm_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_buddylist_tab_list_title {
            get {
                return ResourceManager.GetString("lorviren_view_buddylist_tab_list_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_buddylist_tab_map_title {
            get {
                return ResourceManager.GetString("lorviren_view_buddylist_tab_map_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_buddylist_toolbar_add_title {
            get {
                return ResourceManager.GetString("lorviren_view_buddylist_toolbar_add_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_buddymap_device_marker_text {
            get {
                return ResourceManager.GetString("lorviren_view_buddymap_device_marker_text", resourceCulture);
            }
        }
        
        internal static string lorviren_view_changepassword_user_password_label {
            get {
                return ResourceManager.GetString("lorviren_view_changepassword_user_password_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_chatpanel_action_send_error_message {
            get {
                return ResourceManager.GetString("lorviren_view_chatpanel_action_send_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_chatpanel_action_send_error_title {
            get {
                return ResourceManager.GetString("lorviren_view_chatpanel_action_send_error_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_chatpanel_message_placeholder {
            get {
                return ResourceManager.GetString("lorviren_view_chatpanel_message_placeholder", resourceCulture);
            }
        }
        
        internal static string lorviren_view_collagepanel_action_join_button_create_label {
            get {
                return ResourceManager.GetString("lorviren_view_collagepanel_action_join_button_create_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_collagepanel_action_join_button_join_label {
            get {
                return ResourceManager.GetString("lorviren_view_collagepanel_action_join_button_join_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_collagepanel_action_join_button_schedule_label {
            get {
                return ResourceManager.GetString("lorviren_view_collagepanel_action_join_button_schedule_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_collagepanel_action_join_error_message {
            get {
                return ResourceManager.GetString("lorviren_view_collagepanel_action_join_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_collagepanel_action_join_error_title {
            get {
                return ResourceManager.GetString("lorviren_view_collagepanel_action_join_error_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_collagepanel_action_join_window_title {
            get {
                return ResourceManager.GetString("lorviren_view_collagepanel_action_join_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_collagepanel_action_schedule_button_positive_label {
            get {
                return ResourceManager.GetString("lorviren_view_collagepanel_action_schedule_button_positive_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_collagepanel_action_schedule_error_message {
            get {
                return ResourceManager.GetString("lorviren_view_collagepanel_action_schedule_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_collagepanel_action_schedule_error_title {
            get {
                return ResourceManager.GetString("lorviren_view_collagepanel_action_schedule_error_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_collagepanel_action_schedule_window_title {
            get {
                return ResourceManager.GetString("lorviren_view_collagepanel_action_schedule_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_collagepanel_sessioncontainer_button_label {
            get {
                return ResourceManager.GetString("lorviren_view_collagepanel_sessioncontainer_button_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_collagepanel_sessioncontainer_message {
            get {
                return ResourceManager.GetString("lorviren_view_collagepanel_sessioncontainer_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_imagespanel_button_next_label {
            get {
                return ResourceManager.GetString("lorviren_view_imagespanel_button_next_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_imagespanel_button_previous_label {
            get {
                return ResourceManager.GetString("lorviren_view_imagespanel_button_previous_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_imagespanel_count_message {
            get {
                return ResourceManager.GetString("lorviren_view_imagespanel_count_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_imagespanel_count_none {
            get {
                return ResourceManager.GetString("lorviren_view_imagespanel_count_none", resourceCulture);
            }
        }
        
        internal static string lorviren_view_imagespanel_count_title {
            get {
                return ResourceManager.GetString("lorviren_view_imagespanel_count_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatfilepanel_button_delete_label {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatfilepanel_button_delete_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatfilepanel_button_download_label {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatfilepanel_button_download_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatfilepanel_button_dragdrop_label {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatfilepanel_button_dragdrop_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatfilepanel_button_preview_label {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatfilepanel_button_preview_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatfilepanel_column_creationdate_progress_default {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatfilepanel_column_creationdate_progress_default", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatfilepanel_column_creationdate_title {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatfilepanel_column_creationdate_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatfilepanel_column_filename_title {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatfilepanel_column_filename_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatmappanel_device_count_many {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatmappanel_device_count_many", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatmappanel_device_count_none {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatmappanel_device_count_none", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatmappanel_device_count_one {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatmappanel_device_count_one", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatmappanel_device_marker_text {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatmappanel_device_marker_text", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatmessagepanel_action_send_error_message {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatmessagepanel_action_send_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatmessagepanel_action_send_error_title {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatmessagepanel_action_send_error_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatmessagepanel_message_placeholder {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatmessagepanel_message_placeholder", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatwindow_file_action_upload_complete_message {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatwindow_file_action_upload_complete_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatwindow_file_action_upload_progress_message {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatwindow_file_action_upload_progress_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatwindow_tab_chat_title {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatwindow_tab_chat_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatwindow_tab_file_title {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatwindow_tab_file_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatwindow_tab_map_title {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatwindow_tab_map_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatwindow_tab_video_title {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatwindow_tab_video_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatwindow_video_action_join_error_message {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatwindow_video_action_join_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatwindow_video_action_join_error_title {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatwindow_video_action_join_error_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatwindow_video_button_begin_label {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatwindow_video_button_begin_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatwindow_video_button_end_label {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatwindow_video_button_end_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_internalchatwindow_video_waiting_message {
            get {
                return ResourceManager.GetString("lorviren_view_internalchatwindow_video_waiting_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_invitationpanel_action_add_failure_message {
            get {
                return ResourceManager.GetString("lorviren_view_invitationpanel_action_add_failure_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_invitationpanel_action_add_failure_title {
            get {
                return ResourceManager.GetString("lorviren_view_invitationpanel_action_add_failure_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_invitationpanel_action_add_success_message {
            get {
                return ResourceManager.GetString("lorviren_view_invitationpanel_action_add_success_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_invitationpanel_action_show_button_negative_label {
            get {
                return ResourceManager.GetString("lorviren_view_invitationpanel_action_show_button_negative_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_invitationpanel_action_show_button_positive_label {
            get {
                return ResourceManager.GetString("lorviren_view_invitationpanel_action_show_button_positive_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_invitationpanel_action_show_failure_message {
            get {
                return ResourceManager.GetString("lorviren_view_invitationpanel_action_show_failure_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_invitationpanel_action_show_window_title {
            get {
                return ResourceManager.GetString("lorviren_view_invitationpanel_action_show_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_invitationpanel_personal_button_add_title {
            get {
                return ResourceManager.GetString("lorviren_view_invitationpanel_personal_button_add_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_invitationpanel_tab_global_title {
            get {
                return ResourceManager.GetString("lorviren_view_invitationpanel_tab_global_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_invitationpanel_tab_institutional_title {
            get {
                return ResourceManager.GetString("lorviren_view_invitationpanel_tab_institutional_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_invitationpanel_tab_personal_title {
            get {
                return ResourceManager.GetString("lorviren_view_invitationpanel_tab_personal_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_mymedwebpanel_window_title {
            get {
                return ResourceManager.GetString("lorviren_view_mymedwebpanel_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_schedulesessionpanel_action_add_failure_message {
            get {
                return ResourceManager.GetString("lorviren_view_schedulesessionpanel_action_add_failure_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_schedulesessionpanel_action_add_failure_title {
            get {
                return ResourceManager.GetString("lorviren_view_schedulesessionpanel_action_add_failure_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_schedulesessionpanel_action_add_success_message {
            get {
                return ResourceManager.GetString("lorviren_view_schedulesessionpanel_action_add_success_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_schedulesessionpanel_action_show_button_negative_label {
            get {
                return ResourceManager.GetString("lorviren_view_schedulesessionpanel_action_show_button_negative_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_schedulesessionpanel_action_show_button_positive_label {
            get {
                return ResourceManager.GetString("lorviren_view_schedulesessionpanel_action_show_button_positive_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_schedulesessionpanel_action_show_failure_message {
            get {
                return ResourceManager.GetString("lorviren_view_schedulesessionpanel_action_show_failure_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_schedulesessionpanel_action_show_window_title {
            get {
                return ResourceManager.GetString("lorviren_view_schedulesessionpanel_action_show_window_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_schedulesessionpanel_personal_button_add_title {
            get {
                return ResourceManager.GetString("lorviren_view_schedulesessionpanel_personal_button_add_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_schedulesessionpanel_startdate_label {
            get {
                return ResourceManager.GetString("lorviren_view_schedulesessionpanel_startdate_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_schedulesessionpanel_starttime_label {
            get {
                return ResourceManager.GetString("lorviren_view_schedulesessionpanel_starttime_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_schedulesessionpanel_tab_global_title {
            get {
                return ResourceManager.GetString("lorviren_view_schedulesessionpanel_tab_global_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_schedulesessionpanel_tab_institutional_title {
            get {
                return ResourceManager.GetString("lorviren_view_schedulesessionpanel_tab_institutional_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_schedulesessionpanel_tab_personal_title {
            get {
                return ResourceManager.GetString("lorviren_view_schedulesessionpanel_tab_personal_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_sessiongrid_column_creationdate_title {
            get {
                return ResourceManager.GetString("lorviren_view_sessiongrid_column_creationdate_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_sessiongrid_column_session_title {
            get {
                return ResourceManager.GetString("lorviren_view_sessiongrid_column_session_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_sessiongrid_column_user_title {
            get {
                return ResourceManager.GetString("lorviren_view_sessiongrid_column_user_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_sessionpanel_action_invite_button_negative_label {
            get {
                return ResourceManager.GetString("lorviren_view_sessionpanel_action_invite_button_negative_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_sessionpanel_action_invite_button_postive_label {
            get {
                return ResourceManager.GetString("lorviren_view_sessionpanel_action_invite_button_postive_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_sessionpanel_button_devices_label {
            get {
                return ResourceManager.GetString("lorviren_view_sessionpanel_button_devices_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_sessionpanel_button_images_label {
            get {
                return ResourceManager.GetString("lorviren_view_sessionpanel_button_images_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_sessionpanel_button_invite_label {
            get {
                return ResourceManager.GetString("lorviren_view_sessionpanel_button_invite_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_sessionpanel_button_leave_label {
            get {
                return ResourceManager.GetString("lorviren_view_sessionpanel_button_leave_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_sessionpanel_section_images_count_title {
            get {
                return ResourceManager.GetString("lorviren_view_sessionpanel_section_images_count_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_sessionpanel_section_vitals_title {
            get {
                return ResourceManager.GetString("lorviren_view_sessionpanel_section_vitals_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_sessionpanel_title {
            get {
                return ResourceManager.GetString("lorviren_view_sessionpanel_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usergrid_column_name_title {
            get {
                return ResourceManager.GetString("lorviren_view_usergrid_column_name_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usergrid_column_username_title {
            get {
                return ResourceManager.GetString("lorviren_view_usergrid_column_username_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_add_button_negative_label {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_add_button_negative_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_add_button_positive_label {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_add_button_positive_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_add_title {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_add_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_changepassword_button_negative_label {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_changepassword_button_negative_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_changepassword_button_positive_label {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_changepassword_button_positive_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_changepassword_failure_title {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_changepassword_failure_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_changepassword_title {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_changepassword_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_delete_confirm_message {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_delete_confirm_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_delete_confirm_title {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_delete_confirm_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_delete_failure_title {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_delete_failure_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_update_failure_title {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_update_failure_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_update_validationerror_message {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_update_validationerror_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_update_validationerror_title {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_update_validationerror_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_video_join_error_message {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_video_join_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_video_leave_error_message {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_video_leave_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_video_media_error_message {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_video_media_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_action_video_media_error_title {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_action_video_media_error_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_button_add_label {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_button_add_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_button_changepassword_label {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_button_changepassword_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_usermanagementpanel_button_update_label {
            get {
                return ResourceManager.GetString("lorviren_view_usermanagementpanel_button_update_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_videopanel_button_collapse_label {
            get {
                return ResourceManager.GetString("lorviren_view_videopanel_button_collapse_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_videopanel_button_expand_label {
            get {
                return ResourceManager.GetString("lorviren_view_videopanel_button_expand_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_videopanel_button_mutemic_label {
            get {
                return ResourceManager.GetString("lorviren_view_videopanel_button_mutemic_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_videopanel_button_mutespeaker_label {
            get {
                return ResourceManager.GetString("lorviren_view_videopanel_button_mutespeaker_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_videopanel_button_mutevideo_label {
            get {
                return ResourceManager.GetString("lorviren_view_videopanel_button_mutevideo_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_videopanel_button_unmutemic_label {
            get {
                return ResourceManager.GetString("lorviren_view_videopanel_button_unmutemic_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_videopanel_button_unmutespeaker_label {
            get {
                return ResourceManager.GetString("lorviren_view_videopanel_button_unmutespeaker_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_videopanel_button_unmutevideo_label {
            get {
                return ResourceManager.GetString("lorviren_view_videopanel_button_unmutevideo_label", resourceCulture);
            }
        }
        
        internal static string lorviren_view_videopanel_fullscreen_title {
            get {
                return ResourceManager.GetString("lorviren_view_videopanel_fullscreen_title", resourceCulture);
            }
        }
        
        internal static string lorviren_view_videopanel_waiting_message {
            get {
                return ResourceManager.GetString("lorviren_view_videopanel_waiting_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_vitals_action_subscribe_failure_message {
            get {
                return ResourceManager.GetString("lorviren_view_vitals_action_subscribe_failure_message", resourceCulture);
            }
        }
        
        internal static string lorviren_view_vitals_action_subscribe_failure_title {
            get {
                return ResourceManager.GetString("lorviren_view_vitals_action_subscribe_failure_title", resourceCulture);
            }
        }
        
        internal static string lorviren_viewport_buddylist_title {
            get {
                return ResourceManager.GetString("lorviren_viewport_buddylist_title", resourceCulture);
            }
        }
        
        internal static string lorviren_viewport_button_admin {
            get {
                return ResourceManager.GetString("lorviren_viewport_button_admin", resourceCulture);
            }
        }
        
        internal static string lorviren_viewport_button_collage_label {
            get {
                return ResourceManager.GetString("lorviren_viewport_button_collage_label", resourceCulture);
            }
        }
        
        internal static string lorviren_viewport_button_evisit_label {
            get {
                return ResourceManager.GetString("lorviren_viewport_button_evisit_label", resourceCulture);
            }
        }
        
        internal static string lorviren_viewport_button_logout {
            get {
                return ResourceManager.GetString("lorviren_viewport_button_logout", resourceCulture);
            }
        }
        
        internal static string lorviren_viewport_button_mymedweb {
            get {
                return ResourceManager.GetString("lorviren_viewport_button_mymedweb", resourceCulture);
            }
        }
        
        internal static string lorviren_viewport_menu_manageusers_label {
            get {
                return ResourceManager.GetString("lorviren_viewport_menu_manageusers_label", resourceCulture);
            }
        }
        
        internal static string lorviren_viewport_menu_setting_label {
            get {
                return ResourceManager.GetString("lorviren_viewport_menu_setting_label", resourceCulture);
            }
        }
        
        internal static string lorviren_vtype_daterange_error_message {
            get {
                return ResourceManager.GetString("lorviren_vtype_daterange_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_vtype_passwords_error_message {
            get {
                return ResourceManager.GetString("lorviren_vtype_passwords_error_message", resourceCulture);
            }
        }
        
        internal static string lorviren_waitingroom_activechats_grid_column_action_start_tooltip {
            get {
                return ResourceManager.GetString("lorviren_waitingroom_activechats_grid_column_action_start_tooltip", resourceCulture);
            }
        }
        
        internal static string lorviren_waitingroom_activechats_grid_column_action_title {
            get {
                return ResourceManager.GetString("lorviren_waitingroom_activechats_grid_column_action_title", resourceCulture);
            }
        }
        
        internal static string lorviren_waitingroom_activechats_grid_column_elapsedtime_format_day {
            get {
                return ResourceManager.GetString("lorviren_waitingroom_activechats_grid_column_elapsedtime_format_day", resourceCulture);
            }
        }
        
        internal static string lorviren_waitingroom_activechats_grid_column_elapsedtime_format_hrs {
            get {
                return ResourceManager.GetString("lorviren_waitingroom_activechats_grid_column_elapsedtime_format_hrs", resourceCulture);
            }
        }
        
        internal static string lorviren_waitingroom_activechats_grid_column_elapsedtime_format_min {
            get {
                return ResourceManager.GetString("lorviren_waitingroom_activechats_grid_column_elapsedtime_format_min", resourceCulture);
            }
        }
        
        internal static string lorviren_waitingroom_activechats_grid_column_elapsedtime_format_sec {
            get {
                return ResourceManager.GetString("lorviren_waitingroom_activechats_grid_column_elapsedtime_format_sec", resourceCulture);
            }
        }
        
        internal static string lorviren_waitingroom_activechats_grid_column_elapsedtime_title {
            get {
                return ResourceManager.GetString("lorviren_waitingroom_activechats_grid_column_elapsedtime_title", resourceCulture);
            }
        }
        
        internal static string lorviren_waitingroom_activechats_grid_column_email_title {
            get {
                return ResourceManager.GetString("lorviren_waitingroom_activechats_grid_column_email_title", resourceCulture);
            }
        }
        
        internal static string lorviren_waitingroom_activechats_grid_column_name_title {
            get {
                return ResourceManager.GetString("lorviren_waitingroom_activechats_grid_column_name_title", resourceCulture);
            }
        }
        
        internal static string lorviren_waitingroom_activechats_subscribe_failure_message {
            get {
                return ResourceManager.GetString("lorviren_waitingroom_activechats_subscribe_failure_message", resourceCulture);
            }
        }
        
        internal static string lorviren_waitingroom_activechats_subscribe_failure_title {
            get {
                return ResourceManager.GetString("lorviren_waitingroom_activechats_subscribe_failure_title", resourceCulture);
            }
        }
    }
}
