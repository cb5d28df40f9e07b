/*
 * Extension methods on HomunculusSite. LocalizedName and Group read attributes from the enum field
 * whose name matches the value, using reflection. LocalizedName passes the
 * LocalizationKeyAttribute key to LocalizationUtils.Localize. Group returns the site stored in a
 * GroupAttribute. Value maps each listed site to a fixed pair of doubles, which
 * Homunculus.GetLocation reads as X and Y for every site except OTHER.
 */
using System;
using System.Reflection;
using Lorviren.Cloud.Attributes;
using Lorviren.Cloud.Localizations;

namespace Lorviren.Cloud.Model.Vitals
{
    public static class HomunculusExtensions
    {
        /// <summary>
        /// Every site this is called on must carry a LocalizationKeyAttribute, because the lookup
        /// has no null check.
        /// </summary>
        public static string LocalizedName(this HomunculusSite value)
        {
            // value.ToString() names the declared field only for a defined member. A cast integer
            // with no matching name gives no field, and the chained call throws.
            var attribute = value.GetType().GetTypeInfo().GetDeclaredField(value.ToString()).GetCustomAttribute(typeof(LocalizationKeyAttribute));
            // A missing attribute makes the cast null and .Value throws. A non-string key becomes
            // null through the 'as' cast before it reaches Localize.
            var key = ((LocalizationKeyAttribute)attribute).Value as string;
            return LocalizationUtils.Localize(key);
        }

        /// <summary>
        /// Extends any Enum, not only HomunculusSite, so other enums tagged with GroupAttribute can
        /// share the same site groups.
        /// </summary>
        public static HomunculusSite? Group(this Enum value)
        {
            var attribute = value.GetType().GetTypeInfo().GetDeclaredField(value.ToString()).GetCustomAttribute(typeof(GroupAttribute));
            // Members without a GroupAttribute have no group, and the method returns null rather
            // than throwing.
            if (attribute == null) return null;

            // The 'as' cast also yields null when the attribute holds something other than a
            // HomunculusSite.
            return ((GroupAttribute)attribute).Value as HomunculusSite?;
        }

        /// <summary>
        /// Pure lookup with no scaling: Value(HomunculusSite.MITRAL) always returns (138, 150).
        /// Item1 is used as X and Item2 as Y.
        /// </summary>
        public static Tuple<double, double> Value(this HomunculusSite value)
        {
            switch (value)
            {
                case HomunculusSite.AORTIC:
                    return new Tuple<double, double>(106, 97);
                case HomunculusSite.PULMONIC:
                    return new Tuple<double, double>(122, 97);
                case HomunculusSite.TRICUSPID:
                    return new Tuple<double, double>(124, 128);
                case HomunculusSite.MITRAL:
                    return new Tuple<double, double>(138, 150);
                case HomunculusSite.CARDIOVASCULAR_CPL:
                    return new Tuple<double, double>(120, 75);
                case HomunculusSite.CARDIOVASCULAR_CPR:
                    return new Tuple<double, double>(109, 75);
                case HomunculusSite.CARDIOVASCULAR_CML:
                    return new Tuple<double, double>(124, 70);
                case HomunculusSite.CARDIOVASCULAR_CMR:
                    return new Tuple<double, double>(105, 70);
                case HomunculusSite.CARDIOVASCULAR_CDL:
                    return new Tuple<double, double>(123, 56);
                case HomunculusSite.CARDIOVASCULAR_CDR:
                    return new Tuple<double, double>(102, 56);
                case HomunculusSite.CARDIOVASCULAR_IL:
                    return new Tuple<double, double>(136, 95);
                case HomunculusSite.CARDIOVASCULAR_IR:
                    return new Tuple<double, double>(87, 95);
                case HomunculusSite.CARDIOVASCULAR_BL:
                    return new Tuple<double, double>(140, 130);
                case HomunculusSite.CARDIOVASCULAR_BR:
                    return new Tuple<double, double>(90, 130);
                case HomunculusSite.CARDIOVASCULAR_RAL:
                    return new Tuple<double, double>(137, 160);
                case HomunculusSite.CARDIOVASCULAR_RAR:
                    return new Tuple<double, double>(90, 160);
                case HomunculusSite.CARDIOVASCULAR_AP:
                    return new Tuple<double, double>(112, 147);
                case HomunculusSite.CARDIOVASCULAR_AM:
                    return new Tuple<double, double>(112, 163);
                case HomunculusSite.CARDIOVASCULAR_AD:
                    return new Tuple<double, double>(112, 179);
                case HomunculusSite.CARDIOVASCULAR_IAL:
                    return new Tuple<double, double>(125, 189);
                case HomunculusSite.CARDIOVASCULAR_IAR:
                    return new Tuple<double, double>(99, 189);
                case HomunculusSite.CARDIOVASCULAR_FAL:
                    return new Tuple<double, double>(133, 205);
                case HomunculusSite.CARDIOVASCULAR_FAR:
                    return new Tuple<double, double>(97, 205);
                case HomunculusSite.PULMONARY_AAR:
                    return new Tuple<double, double>(93, 88);
                case HomunculusSite.PULMONARY_AAL:
                    return new Tuple<double, double>(134, 90);
                case HomunculusSite.PULMONARY_AMR:
                    return new Tuple<double, double>(99, 117);
                case HomunculusSite.PULMONARY_AML:
                    return new Tuple<double, double>(135, 117);
                case HomunculusSite.PULMONARY_PAR:
                    return new Tuple<double, double>(357, 89);
                case HomunculusSite.PULMONARY_PAL:
                    return new Tuple<double, double>(323, 91);
                case HomunculusSite.PULMONARY_PMR:
                    return new Tuple<double, double>(360, 123);
                case HomunculusSite.PULMONARY_PML:
                    return new Tuple<double, double>(324, 123);
                case HomunculusSite.PULMONARY_PBR:
                    return new Tuple<double, double>(361, 152);
                case HomunculusSite.PULMONARY_PBL:
                    return new Tuple<double, double>(325, 152);
            }

            // Sites not listed above, such as NONE, fall through to (0, 0). OTHER also lands here,
            // but Homunculus.GetLocation uses the stored click location for OTHER instead of
            // calling Value.
            return new Tuple<double, double>(0, 0);
        }
    }
}
