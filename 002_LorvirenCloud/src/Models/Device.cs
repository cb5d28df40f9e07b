using System.ComponentModel.DataAnnotations.Schema;
using Lorviren.Cloud.Enums;
using System;

namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// A registered device: owner, push settings, location, presence and session state.
	/// </summary>
	public class Device : BaseModel
	{
		public int? UserId { get; set; }
		public User User { get; set; }

		/// <summary>
		///     Notification token given by the notification network.
		///     Will be null if the Notification network is None.
		/// </summary>
		public string NotificationToken { get; set; }

		/// <summary>
		///     Notification network this device uses.
		///     Will have the values of None, FCM, APNs, and WNS.
		/// </summary>
		public string NotificationNetwork { get; set; }

		/// <summary>
		///     This represents the device that might have several 
		///     instances installed. Usually a UUID for mobile devices
		///     devices
		/// </summary>
		public string UniqueId { get; set; }

		public int? LocationId { get; set; }
		public Location Location { get; set; }

		public Presence Presence { get; set; }

		/// <summary>
		/// Marks which client last changed presence; null when none has.
		/// </summary>
		public Guid? PresenceChangedByClient { get; set; }

		public string DeviceDescription { get; set; }
		public DeviceType DeviceType { get; set; }
		public DevicePlatform DevicePlatform { get; set; }
		public string Name { get; set; }

		public int? CompanyId { get; set; }
		public virtual Company Company { get; set; }

		/// <summary>
		/// Session this device is pinned to, if any.
		/// </summary>
		public int? PinnedSessionId { get; set; }
		public virtual Session PinnedSession { get; set; }

		/// <summary>
		/// Null values mean the state was not reported.
		/// </summary>
		public bool? IsAvailableAdHoc { get; set; }
		public bool? InSession { get; set; }
		/// <summary>
		/// Nullable count of pending setup steps.
		/// </summary>
		public int? PendingSetup { get; set; }
	}
}
