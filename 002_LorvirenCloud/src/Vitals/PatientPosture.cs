using Lorviren.Cloud.Attributes;

namespace Lorviren.Cloud.Vitals {
	/// <summary>
	/// http://en.wikipedia.org/wiki/Posture
	/// 
	/// Represents the posture a patient is in. 
	/// </summary>
	public enum PatientPosture {

		/// <summary>
		/// NONE uses a general key rather than a POSTURE_ one, so it reads as not applicable.
		/// </summary>
		[LocalizationKey("NOT_APPLICABLE")]
		NONE = 0,

		[LocalizationKey("POSTURE_SUPINE")]
		SUPINE = 1,

		[LocalizationKey("POSTURE_STANDING")]
		STANDING = 2,

		[LocalizationKey("POSTURE_SQUATTING")]
		SQUATTING = 3,

		[LocalizationKey("POSTURE_OTHER")]
		OTHER = 4
	}
}
