/*
 * EMR group roles, each tagged with a lowercase string through ValueAttribute.
 */
namespace Lorviren.Cloud.LorvirenEmr
{
	using Attributes;

	public enum EMRGroupType
	{
		/// <summary>
		/// The attribute exposes the stored strings, not the member names; e.g. WOUNDSPECIALIST
		/// carries "woundspecialist".
		/// </summary>
		[ValueAttribute("admin")]
		ADMIN,
		[ValueAttribute("manager")]
		MANAGER,
		[ValueAttribute("scheduler")]
		SCHEDULER,
		[ValueAttribute("cardiologist")]
		CARDIOLOGIST,
		[ValueAttribute("dentist")]
		DENTIST,
		[ValueAttribute("dermatologist")]
		DERMATOLOGIST,
		[ValueAttribute("generalist")]
		GENERALIST,
		[ValueAttribute("neurologist")]
		NEUROLOGIST,
		[ValueAttribute("ophthalmologist")]
		OPHTHALMOLOGIST,
		/// <summary>
		/// Lookups by member name use PSYCIATRIST, while the attribute value is "psychiatrist".
		/// </summary>
		[ValueAttribute("psychiatrist")]
		PSYCIATRIST,
		[ValueAttribute("radiologist")]
		RADIOLOGIST,
		[ValueAttribute("referring")]
		REFERRING,
		[ValueAttribute("woundspecialist")]
		WOUNDSPECIALIST
	}
}
