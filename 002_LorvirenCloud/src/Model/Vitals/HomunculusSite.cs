/*
 * Sites, each tagged with a localization key and, for most, a Group that names another member of
 * this enum. Because Group takes an Object, its Value keeps the HomunculusSite type and can be
 * compared directly with NONE, CARDIOVASCULAR or PULMONARY. The two regional header members carry
 * no Group, and the first six members are grouped under NONE.
 */
namespace Lorviren.Cloud.Model.Vitals
{
	using Attributes;

	public enum HomunculusSite
	{
		/// <summary>
		/// NONE names itself as its group, and its key is NOT_APPLICABLE rather than a HOMUNCULUS
		/// one.
		/// </summary>
		[LocalizationKey("NOT_APPLICABLE")]
		[Group(NONE)]
		NONE,
		/// <summary>
		/// The four valve sites and OTHER sit in the NONE group, outside both regional headers.
		/// </summary>
		[LocalizationKey("HOMUNCULUS_AORTIC")]
		[Group(NONE)]
		AORTIC,
		[LocalizationKey("HOMUNCULUS_PULMONIC")]
		[Group(NONE)]
		PULMONIC,
		[LocalizationKey("HOMUNCULUS_TRICUSPID")]
		[Group(NONE)]
		TRICUSPID,
		[LocalizationKey("HOMUNCULUS_MITRAL")]
		[Group(NONE)]
		MITRAL,
		[LocalizationKey("HOMUNCULUS_OTHER")]
		[Group(NONE)]
		OTHER,
		//CV
		[LocalizationKey("HOMUNCULUS_CARDIOVASCULAR")]
		CARDIOVASCULAR,
		/// <summary>
		/// CARDIOVASCULAR, declared just above, is a header with no Group. Values follow
		/// declaration order, so CARDIOVASCULAR is 6, CARDIOVASCULAR_CPL is 7 and
		/// CARDIOVASCULAR_FAR is 25.
		/// </summary>
		[LocalizationKey("HOMUNCULUS_CPL")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_CPL,
		[LocalizationKey("HOMUNCULUS_CPR")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_CPR,
		[LocalizationKey("HOMUNCULUS_CML")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_CML,
		[LocalizationKey("HOMUNCULUS_CMR")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_CMR,
		[LocalizationKey("HOMUNCULUS_CDL")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_CDL,
		[LocalizationKey("HOMUNCULUS_CDR")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_CDR,
		[LocalizationKey("HOMUNCULUS_IL")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_IL,
		[LocalizationKey("HOMUNCULUS_IR")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_IR,
		[LocalizationKey("HOMUNCULUS_BL")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_BL,
		[LocalizationKey("HOMUNCULUS_BR")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_BR,
		[LocalizationKey("HOMUNCULUS_RAL")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_RAL,
		[LocalizationKey("HOMUNCULUS_RAR")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_RAR,
		[LocalizationKey("HOMUNCULUS_AP")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_AP,
		[LocalizationKey("HOMUNCULUS_AM")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_AM,
		[LocalizationKey("HOMUNCULUS_AD")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_AD,
		[LocalizationKey("HOMUNCULUS_IAL")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_IAL,
		[LocalizationKey("HOMUNCULUS_IAR")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_IAR,
		[LocalizationKey("HOMUNCULUS_FAL")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_FAL,
		[LocalizationKey("HOMUNCULUS_FAR")]
		[Group(CARDIOVASCULAR)]
		CARDIOVASCULAR_FAR,
		//PULM
		[LocalizationKey("HOMUNCULUS_PULMONARY")]
		PULMONARY,
		/// <summary>
		/// PULMONARY, just above, heads the second group without a Group of its own; it is 26, so
		/// PULMONARY_AAR is 27 and PULMONARY_PBL is 36.
		/// </summary>
		[LocalizationKey("HOMUNCULUS_AAR")]
		[Group(PULMONARY)]
		PULMONARY_AAR,
		[LocalizationKey("HOMUNCULUS_AAL")]
		[Group(PULMONARY)]
		PULMONARY_AAL,
		
		/// <summary>
		/// Keys here drop the region word, e.g. PULMONARY_AMR reads HOMUNCULUS_AMR; in this group
		/// each pair lists R before L, the reverse of the cardiovascular pairs.
		/// </summary>
		[LocalizationKey("HOMUNCULUS_AMR")]
		[Group(PULMONARY)]
		PULMONARY_AMR,
		[LocalizationKey("HOMUNCULUS_AML")]
		[Group(PULMONARY)]
		PULMONARY_AML,

		[LocalizationKey("HOMUNCULUS_PAR")]
		[Group(PULMONARY)]
		PULMONARY_PAR,
		[LocalizationKey("HOMUNCULUS_PAL")]
		[Group(PULMONARY)]
		PULMONARY_PAL,
		[LocalizationKey("HOMUNCULUS_PMR")]
		[Group(PULMONARY)]
		PULMONARY_PMR,
		[LocalizationKey("HOMUNCULUS_PML")]
		[Group(PULMONARY)]
		PULMONARY_PML,
		[LocalizationKey("HOMUNCULUS_PBR")]
		[Group(PULMONARY)]
		PULMONARY_PBR,
		/// <summary>
		/// Inserting a member anywhere above renumbers every later member and changes the meaning
		/// of any stored integer.
		/// </summary>
		[LocalizationKey("HOMUNCULUS_PBL")]
		[Group(PULMONARY)]
		PULMONARY_PBL

	};
}
