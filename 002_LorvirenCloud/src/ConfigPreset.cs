/*
 * Five configuration presets with no explicit values, so LOCAL is 0.
 */
namespace Lorviren.Cloud
{
   public enum ConfigPreset {
		LOCAL,
		ALPHA,
		BETA,
		PRODUCTION,
		CUSTOM
	};
}
