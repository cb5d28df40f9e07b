/*
 * Unit tests for the shared client library. They cover turning instrument readings into patient
 * vitals, chart descriptions and body-site data, localized texts, packet parsing, configuration
 * presets, the string, date and reflection helpers, and the observable collections, queue and
 * reset event. Language and the UI executor are process-wide, so the tests share one collection
 * and never run in parallel. The test that switches language restores English in a finally block
 * for the tests after it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Lorviren.Cloud;
using Lorviren.Cloud.Instruments;
using Lorviren.Cloud.Localizations;
using Lorviren.Cloud.Model.Vitals;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Plotting;
using Lorviren.Cloud.Scaffolding;
using Lorviren.Cloud.Utils;
using Lorviren.Cloud.Vitals;
using Xunit;

namespace Lorviren.Tests.Cloud
{
    // One collection: the language and the UI executor are process-wide.
    [Collection("Lorviren.Cloud")]
    public class CloudTests
    {
        [Fact]
        public void InstrumentScalarBecomesPatientVital()
        {
            // A fresh UI executor is installed before PatientVitals is used. The same step is
            // repeated before the delegated collection below.
            Executor.UiExecutor = new Executor();
            var vitals = new PatientVitals();
            var changed = new List<string>();
            vitals.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            var scalar = new PlotScalar { Code = PlotScalarCode.NONIN_ONYX_II_SPO2_D, Point = new PlotPoint { Value = 97 } };
            // The converted reading changes only O2, so exactly one PropertyChanged, named "O2",
            // must be raised.
            vitals.Update(VitalsFactory.GetVitalsFromInstrumentScalar(scalar));

            Assert.Equal(97, vitals.O2.Value);
            Assert.Equal(VitalsType.O2, vitals.O2.VitalsType);
            Assert.Equal(new[] { "O2" }, changed);
            // A scalar left at its default code yields null instead of a vitals object.
            Assert.Null(VitalsFactory.GetVitalsFromInstrumentScalar(new PlotScalar { Point = new PlotPoint() }));
        }

        [Fact]
        public void PlotDescriptionTakesLocalizedTitleAndUnits()
        {
            var chart = new PlotChart { Code = PlotChartCode.OXYGEN_SATURATION };
            chart.Series.Add(new PlotSeries { Code = PlotSeriesCode.NONIN_ONYX_II_SPO2, Hertz = 75 });

            // The title comes from the chart code and the units from the series. Each series keeps
            // its Hertz.
            var description = new PlotChartDescription(chart);

            Assert.Equal("Blood oxygen", description.Title);
            Assert.Equal("% SpO2", description.Units);
            Assert.Equal(75, Assert.Single(description.Series).Hertz);
            Assert.Equal("SpO2", PlotSeriesCode.NONIN_ONYX_II_SPO2.Title());
            Assert.Equal("%", PlotScalarCode.NONIN_ONYX_II_SPO2_D.ShortUnits());
        }

        [Fact]
        public void HomunculusSiteHasNameGroupAndPosition()
        {
            var site = new Homunculus { Site = HomunculusSite.CARDIOVASCULAR_CPL };
            Assert.Equal("Carotid, proximal left", site.Name);
            Assert.Equal("Cardiovascular", site.GroupName);
            // A known site has a fixed location, here (120, 75).
            Assert.Equal(Tuple.Create(120.0, 75.0), site.GetLocation());

            var valve = new Homunculus { Site = HomunculusSite.MITRAL };
            Assert.Equal("General", valve.GroupName);

            // A user click moves the site to OTHER, and the clicked point becomes its location.
            valve.SetUserClickLocation(Tuple.Create(3.0, 4.0));
            Assert.Equal(HomunculusSite.OTHER, valve.Site);
            Assert.Equal(Tuple.Create(3.0, 4.0), valve.GetLocation());
        }

        [Fact]
        public void InstrumentExceptionMessageIsLocalized()
        {
            Assert.Equal("The instrument is not responding.", new InstrumentException(InstrumentExceptionCode.NOT_RESPONDING).Message);
            Assert.Equal("An unknown instrument error occurred.", new InstrumentException(InstrumentExceptionCode.UNKNOWN, new Exception("x")).Message);
        }

        [Fact]
        public void EnumNamesFollowTheSelectedLanguage()
        {
            try
            {
                Assert.Equal("Pulse oximeter", InstrumentType.PULSE_OX.LocalizedName());
                Assert.Equal("Not paired", InstrumentStatus.NOT_PAIRED.LocalizedName());
                Assert.Equal("Supine", PatientPosture.SUPINE.LocalizedName());

                // PT is selectable but has no texts of its own, so lookups fall back to English.
                LocalizationUtils.SwitchLanguage(SupportedLanguage.SupportedLanguageISOCode.PT);
                Assert.True(LocalizationUtils.IsSelectedLanguageEqualTo(SupportedLanguage.SupportedLanguageISOCode.PT));
                // No Portuguese resources: the neutral (English) text is the fallback.
                Assert.Equal("Bluetooth", InstrumentConnectionType.BLUETOOTH_OPEN.LocalizedName());

                // An unsupported code such as "fr" leaves English selected.
                LocalizationUtils.SwitchLanguage(SupportedLanguage.SupportedLanguageFromCode("fr"));
                Assert.True(LocalizationUtils.IsSelectedLanguageEqualTo(SupportedLanguage.SupportedLanguageISOCode.EN));
            }
            finally
            {
                // Restores English so that later tests in the collection read English texts.
                LocalizationUtils.SwitchLanguage(SupportedLanguage.SupportedLanguageISOCode.EN);
            }
        }

        [Fact]
        public void ActivityAndBrandingPackets()
        {
            // A Context of "Image" yields the ImageActivityPacket subclass, with ImageId read from
            // Data.
            var packet = ActivityPacket.Parse("{\"Command\":\"Focus\",\"Context\":\"Image\",\"Data\":{\"ImageId\":\"img-7\"}}");
            var image = Assert.IsType<ImageActivityPacket>(packet);
            Assert.Equal(ActivityCommand.Focus, image.Command);
            Assert.Equal("img-7", image.ImageId);
            // A context with no Data yields the base ActivityPacket.
            Assert.IsType<ActivityPacket>(ActivityPacket.Parse("{\"Context\":\"Instrument\"}"));

            // Key is taken from the subdomain. The EVisit name comes from the Host, while
            // VitalsPlus keeps a fixed text when the Host has none.
            var branding = new BrandingPacket(new Company { Subdomain = "acme", Host = new Host { EVisitName = "Clinic Visit" } });
            Assert.Equal("acme", branding.Key);
            Assert.Empty(branding.Servers);
            Assert.Equal("Clinic Visit", branding.Names["EVisit"]);
            Assert.Equal("Vitals+", branding.Names["VitalsPlus"]);
        }

        [Fact]
        public void ConfigurationPresets()
        {
            Configuration.SettingsForConfigPreset(ConfigPreset.BETA, out var collage, out var lorviren, out var icelink, out var user, out var password, out var subdomain);
            Assert.Equal("beta-cloud", subdomain);
            Assert.Equal("test", user);
            Configuration.SettingsForConfigPreset(ConfigPreset.PRODUCTION, out collage, out lorviren, out icelink, out user, out password, out subdomain);
            Assert.Equal("cloud", subdomain);
            // CUSTOM has no preset values and throws.
            Assert.Throws<NotImplementedException>(() => Configuration.SettingsForConfigPreset(ConfigPreset.CUSTOM, out collage, out lorviren, out icelink, out user, out password, out subdomain));
            Assert.Equal(ConfigPreset.PRODUCTION, Configuration.DefaultPreset);
        }

        [Fact]
        public void DateNumberStringAndReflectionUtils()
        {
            // Partial units are dropped: 3.5 days reads as 3 days, 75 days as 2 months, and 800
            // days as 2 years.
            Assert.Equal("3 days ago", DateUtils.DateTimeToTextMessageFriendly(DateTime.Now.AddDays(-3.5)));
            Assert.Equal("2 months ago", DateUtils.DateTimeToTextMessageFriendly(DateTime.Now.AddDays(-75)));
            Assert.Equal("2 years ago", DateUtils.DateTimeToTextMessageFriendly(DateTime.Now.AddDays(-800)));
            Assert.Equal(12, NumberUtils.StringToInt("12"));
            Assert.Null(NumberUtils.StringToInt("12x"));
            // Trace: parts are split on ';' and trimmed. "c=" has an empty value and "d=x=y" has
            // two '=', and both are left out, leaving a and b.
            var pairs = StringUtils.DictionaryFromDelimitedKeyValueString("a=1; b = 2;c=;d=x=y");
            Assert.Equal(new Dictionary<string, string> { { "a", "1" }, { "b", "2" } }, pairs);
            Assert.Equal("none", StringUtils.GetValue(pairs, "c", "none"));
            Assert.True(StringUtils.StringContainsFragmentFromList("pulse ox", new List<string> { "ox" }));
            Assert.Equal("Hits", ReflectionUtils.GetPropertyName<Location>(l => l.Hits));
            // Works for a method call as well as a property, returning the method name.
            Assert.Equal("ToString", ReflectionUtils.GetPropertyName<Location>(l => l.ToString()));
        }

        [Fact]
        public void ScaffoldingCollectionsAndHelpers()
        {
            var scalars = new TrulyObservableCollection<PlotScalar>(new[] { new PlotScalar() });
            var actions = new List<NotifyCollectionChangedAction>();
            scalars.CollectionChanged += (s, e) => actions.Add(e.Action);
            // Changing a property of an item makes the collection report a Replace.
            scalars[0].Code = PlotScalarCode.TEST_O2;
            Assert.Contains(NotifyCollectionChangedAction.Replace, actions);
            // a cleared item no longer reports to the collection
            var cleared = scalars[0];
            scalars.Clear();
            actions.Clear();
            cleared.Code = PlotScalarCode.NONIN_ONYX_II_PR_D;
            Assert.Empty(actions);

            // With a one-hour limit nothing expires, so items come back in order of arrival.
            var queue = new TimeLimitedQueue<int>(TimeSpan.FromHours(1));
            queue.Enqueue(1);
            queue.Enqueue(2);
            Assert.Equal(new[] { 1, 2 }, System.Linq.Enumerable.Select(queue.RawList(), w => w.Data));
            // every item older than the limit goes when a late one arrives, not only the oldest
            var burst = new TimeLimitedQueue<int>(TimeSpan.FromMilliseconds(50));
            burst.Enqueue(1);
            burst.Enqueue(2);
            burst.Enqueue(3);
            System.Threading.Thread.Sleep(200);
            burst.Enqueue(4);
            // After 200 ms, all three items past the 50 ms limit are gone once 4 arrives.
            Assert.Equal(new[] { 4 }, System.Linq.Enumerable.Select(burst.RawList(), w => w.Data));

            var range = new Range<int>(1, 10);
            Assert.True(range.ContainsRange(new Range<int>(1, 10)));
            // A reversed range (5, 4) is not contained.
            Assert.False(range.ContainsRange(new Range<int>(5, 4)));
            Assert.Equal("[1 - 10]", range.ToString());

            Executor.UiExecutor = new Executor();
            var delegated = new DelegatedObservableCollection<int>();
            var seen = 0;
            delegated.CollectionChanged += (s, e) => seen++;
            delegated.Add(5);
            // One Add raises CollectionChanged exactly once.
            Assert.Equal(1, seen);
        }

        [Fact]
        public void OneToTwoDaysAgoReadsYesterday()
        {
            // 1.5 days reads "Yesterday", while 2.1 days already counts as 2 days.
            Assert.Equal("Yesterday", DateUtils.DateTimeToTextMessageFriendly(DateTime.Now.AddDays(-1.5)));
            Assert.Equal("2 days ago", DateUtils.DateTimeToTextMessageFriendly(DateTime.Now.AddDays(-2.1)));
        }

        [Fact]
        public void ResetEventIsWaitingUntilSet()
        {
            var signal = new AsyncManualResetEvent();
            Assert.True(signal.IsWaiting);
            signal.Set();
            Assert.False(signal.IsWaiting);
            // After Set, WaitAsync returns a completed task. Reset makes it wait again.
            Assert.True(signal.WaitAsync().IsCompleted);
            signal.Reset();
            Assert.True(signal.IsWaiting);
        }
    }
}
