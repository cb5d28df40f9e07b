/*
 * Per-company device setup: a name, feature switches for gestures, voice, looking glass and
 * location tracking, an optional default session, two service URLs, and voice commands and
 * supported Wi-Fi networks.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Lorviren.Cloud.Models
{
	public class GlassSetup : BaseModel
	{
		public string Name { get; set; }

		public int? CompanyId { get; set; }
		public virtual Company Company { get; set; }

		public bool AreHeadGesturesEnabled { get; set; }
		public bool AreVoiceCommandsEnabled { get; set; }
		public bool IsVoiceFeedbackEnabled { get; set; }
		public bool IsLookingGlassEnabled { get; set; }
		public bool IsLocationTrackingEnabled { get; set; }

		public int? DefaultSessionId { get; set; }
		public virtual Session DefaultSession { get; set; }

		public string WebSyncUrl { get; set; }
		public string IceLinkUrl { get; set; }


		/// <summary>
		/// Both lists start empty rather than null, so callers can add items to a new setup without
		/// creating the list first.
		/// </summary>
		public List<VoiceCommand> VoiceCommands { get; set; } = new List<VoiceCommand>();

		public List<WiFiNetwork> SupportedNetworks { get; set; } = new List<WiFiNetwork>();
	}
}
