/*
 * Workspace roles tagged with resource keys that LocalizedName reads.
 */
namespace Lorviren.Cloud.Enums
{
	using Attributes;

	public enum WorkspaceType
	{
		[LocalizationKeyAttribute("LABEL_PATIENT")]
		PATIENT,
		[LocalizationKeyAttribute("LABEL_CONSULTANT")]
		CONSULTANT,
		[LocalizationKeyAttribute("LABEL_PRESENTER")]
		PRESENTER,
		[LocalizationKeyAttribute("LABEL_ADMINISTRATOR")]
		ADMINISTRATOR,
		/// <summary>
		/// MONITOR shares the patient key, so both roles display the same text.
		/// </summary>
		[LocalizationKeyAttribute("LABEL_PATIENT")]
		MONITOR
	}
}
