/*
 * Builds the branding data sent for a company from its subdomain, government ID format, logo,
 * support servers and a map of display names for each feature.
 */
using System;
using System.Collections.Generic;

namespace Lorviren.Cloud.Models.Binding
{
    public class BrandingPacket
    {
        public String Key { get; set; }
        public String GovIdFormat { get; set; }
        public String LogoUrl { get; set; }
        public List<SupportServer> Servers { get; set; }
        public Dictionary<String, String> Names { get; set; }

        public BrandingPacket()
        {
        }

        public BrandingPacket(Company company)
        {
            this.Key = company.Subdomain;
            this.GovIdFormat = company.GovIdFormat;
            this.LogoUrl = company.LogoUrl;
            // A null server list becomes an empty list, so callers always get a list.
            this.Servers = company.SupportServers ?? new List<SupportServer>();
            // Each name falls back to its default when Host is null or that name is null, e.g. a
            // Host whose CollageName is null gives "Collage".
            this.Names = new Dictionary<String, String>
             {
                 {"Collage", company.Host?.CollageName ?? "Collage"},
                 {"EVisit", company.Host?.EVisitName ?? "E-Visit"},
                 {"MyLorviren", company.Host?.MyLorvirenName ?? "MyLorviren"},
                 {"InternalChat", company.Host?.InternalChatName ?? "Chat"},
                 {"LookingGlass", company.Host?.LookingGlassName ?? "Looking Glass"},
                 {"VitalsPlus", company.Host?.VitalsPlusName ?? "Vitals+"}
             };
        }
    }
}
