using System;
using System.Reflection;
using Lorviren.Cloud.Attributes;
using Lorviren.Cloud.Localizations;
using Lorviren.Cloud.Model.Vitals;

namespace Lorviren.Cloud.Vitals
{
    /// <summary>
    /// The human body image is defined in pixel-space.
    /// The freeform click is recorded in pixel-space.
    /// Pixel-space is relative to an unknown scale factor based on the client viewing the homunculus.
    /// </summary>
    public class Homunculus
    {
        public Homunculus()
        {
        }

        public HomunculusSite Site { get; set; }

        public string Name { get { return this.Site.LocalizedName(); } }

        public string GroupName {
            get {
                HomunculusSite? group = this.Site.Group();
                // The grouping is computed twice, once for the comparison and once in the
                // variable. A site with no group gives null, not the general label.
                return this.Site.Group() == HomunculusSite.NONE ? Localization.LABEL_GENERAL : (group?.LocalizedName());
            }
        }        
        /// <summary>
        /// The coordinates are in client pixel space and are only meaningful when Site is OTHER.
        /// </summary>
        public double UserClickLocationX {
            get;
            set;
        }
        public double UserClickLocationY { get; set; }

        /// <summary>
        /// Set center of click location.
        /// </summary>
        /// <remarks>Used when homunculus does not have a predefined point</remarks>
        /// <param name="location">Relative to an unknown scale factor, based on the client viewing the homunculus.</param>
        public void SetUserClickLocation(Tuple<double, double> location)
        {
            this.UserClickLocationX = location.Item1;
            this.UserClickLocationY = location.Item2;
            // Site is forced to OTHER so that GetLocation returns the clicked point instead of a
            // fixed site position.
            this.Site = HomunculusSite.OTHER;
        }

        public Tuple<double, double> GetLocation()
        {
            // Any site other than OTHER ignores the stored click coordinates.
            return this.Site == HomunculusSite.OTHER ? new Tuple<double, double>(this.UserClickLocationX, this.UserClickLocationY): this.Site.Value();
        }
    }

    public static class PatientPostureExtensions
    {
        /// <summary>
        /// Works on any enum, but throws when the member lacks LocalizationKeyAttribute.
        /// </summary>
        public static string LocalizedName(this Enum value)
        {
            var attribute = value.GetType().GetTypeInfo().GetDeclaredField(value.ToString()).GetCustomAttribute(typeof(LocalizationKeyAttribute));
            var key = ((LocalizationKeyAttribute)attribute).Value as string;
            return LocalizationUtils.Localize(key);
        }
    }
}
