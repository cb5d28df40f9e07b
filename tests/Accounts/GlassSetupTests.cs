/*
 * Checks how a headset device is handed a setup: a pending setup set and cleared by id, or a
 * temporary one, both found from a device description carrying only unique id, type and platform.
 * It also checks that GenericManager saves and lists a GlassSetup with its nested voice commands,
 * phrases and networks, and reads the seeded global Default setup.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Queryable;
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Managers;
using Xunit;

namespace Lorviren.Tests.Accounts
{
    /// <summary>A device's pending and temporary headset setups, and the GlassSetupManager hooks.</summary>
    public class GlassSetupTests
    {
        private static GlassSetup SeededDefault(User requester)
        {
            int total;
            // Lists setups named Default for the requester with no company and keeps the one
            // without a CompanyId; Single throws if that global row is missing or duplicated.
            var found = (List<GlassSetup>)GenericManager.GetEntityList<GlassSetup>(new Filter[] { new FilterValue("Name", "Default", FilterValueOperator.EqualTo) }, new Sort[0], new Page(0, 0), out total, new List<string>(), new List<string>(), requester, null);
            return found.Single(s => s.CompanyId == null);
        }

        [Fact]
        public void DeviceGetsItsPendingSetupUntilCleared()
        {
            var company = Accounts.NewCompany();
            var uniqueId = Accounts.Unique("headset");
            var headset = UserManager.AddOrUpdateDevice(new Device { UniqueId = uniqueId, DeviceType = DeviceType.Glasses, DevicePlatform = DevicePlatform.Android, CompanyId = company.Id, Name = "Headset" });
            // This device carries no Id or CompanyId, so GetPendingSetup finds the headset from
            // unique id, type and platform alone.
            var asked = new Device { UniqueId = uniqueId, DeviceType = DeviceType.Glasses, DevicePlatform = DevicePlatform.Android };
            Assert.Null(UserManager.GetPendingSetup(asked));
            var defaultSetup = SeededDefault(Accounts.NewUser(company));

            UserManager.SetPendingSetup(headset.Id, defaultSetup.Id);
            Assert.Equal(defaultSetup.Id, UserManager.GetPendingSetup(asked).Id);
            UserManager.ClearPendingSetup(headset.Id);
            Assert.Null(UserManager.GetPendingSetup(asked));

            var temporary = new GlassSetup { Name = "Ward 3", CompanyId = company.Id, AreVoiceCommandsEnabled = true };
            // SetTempSetup gives the passed setup an Id, read below, and it comes back named _tmp
            // while keeping its settings.
            UserManager.SetTempSetup(headset.Id, temporary);
            var pending = UserManager.GetPendingSetup(asked);
            Assert.Equal(temporary.Id, pending.Id);
            Assert.Equal("_tmp", pending.Name);
            Assert.True(pending.AreVoiceCommandsEnabled);
        }

        [Fact]
        public void GenericCallsBringSetupsWithTheirCommandsAndPhrases()
        {
            var company = Accounts.NewCompany();
            var admin = Accounts.NewUser(company, admin: true);
            var ward = new GlassSetup { Name = "Ward", CompanyId = company.Id };
            var snap = new VoiceCommand { Key = "take-photo" };
            snap.Phrases.Add(new VoicePhrase { Phrase = "snap it", Sensitivity = 75 });
            ward.VoiceCommands.Add(snap);
            ward.SupportedNetworks.Add(new WiFiNetwork { SSID = "ward-net" });
            var created = GenericManager.CreateEntity<GlassSetup>(ward, new List<string>(), admin, company);

            int total;
            // The new company owns only this setup, and the global Default has no CompanyId, so
            // the count is one.
            var list = (List<GlassSetup>)GenericManager.GetEntityList<GlassSetup>(new Filter[] { new FilterValue("CompanyId", company.Id, FilterValueOperator.EqualTo) }, new Sort[0], new Page(0, 0), out total, new List<string>(), new List<string>(), admin, company);
            Assert.Equal(1, total);
            var listed = Assert.Single(list);
            Assert.Equal(created.Id, listed.Id);
            // Both include lists are empty, yet the listed setup still carries its commands,
            // phrases and networks.
            Assert.Equal("snap it", Assert.Single(Assert.Single(listed.VoiceCommands).Phrases).Phrase);
            Assert.Equal("ward-net", Assert.Single(listed.SupportedNetworks).SSID);

            var defaultSetup = GenericManager.GetEntity<GlassSetup>(SeededDefault(admin).Id, new string[0], new string[0], admin, company);
            // These counts come from the seeded Default data.
            Assert.Equal(2, defaultSetup.VoiceCommands.Single(c => c.Key == "start-listening").Phrases.Count);
            Assert.Empty(defaultSetup.VoiceCommands.Single(c => c.Key == "help").Phrases);
        }
    }
}
