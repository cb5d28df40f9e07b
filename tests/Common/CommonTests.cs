/*
 * Unit tests for the shared helpers. None of them needs a database or the site. They cover
 * queryable filtering, sorting and paging over an in-memory list; digests, HMAC, PBKDF2 and
 * DSA/RSA signatures; signed license keys and their base-32 text; byte streams and network byte
 * order; data-contract JSON; and enum-to-JavaScript, camel-case and embedded-resource text
 * helpers. The only state shared across tests is EnumGenerator.SerializePrefix, a static that the
 * enum test sets and leaves set.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using Common;
using Common.Enum;
using Common.Licensing;
using Common.Queryable;
using Xunit;

namespace Lorviren.Tests.Common
{
    public class QueryableTests
    {
        public class Item { public int Id { get; set; } public string Name { get; set; } public int? Rank { get; set; } }

        /// <summary>
        /// Four rows, where Id 4's name also contains "alpha" and two rows share Rank 2, so the
        /// filter and the tie-breaking second sort key are both exercised.
        /// </summary>
        private static readonly IQueryable<Item> Items = new[]
        {
            new Item { Id = 1, Name = "alpha", Rank = 3 }, new Item { Id = 2, Name = "beta", Rank = 1 },
            new Item { Id = 3, Name = "gamma", Rank = 2 }, new Item { Id = 4, Name = "alphabet", Rank = 2 },
        }.AsQueryable();

        [Fact]
        public void FilterSortAndPage()
        {
            // The tree reads Name contains "alpha" OR (Id >= 2 AND Rank == 1). It mixes
            // named-property leaves, whose value "2" is a string matched against an int, with a
            // typed expression leaf. Rows 1 and 4 pass by name, row 2 passes by the AND branch,
            // and row 3 passes by neither.
            var filter = FilterBranch.JoinOr(new FilterValue("Name", "alpha", FilterValueOperator.Contains),
                FilterBranch.JoinAnd(new FilterValue("Id", "2", FilterValueOperator.GreaterThanOrEqualTo), new FilterExpression<Item>(x => x.Rank == 1)));
            // Sorting by Rank and then by Id descending orders the matches 2 (rank 1), 4 (rank 2),
            // 1 (rank 3), so the expected { 4, 1 } means Page(1, 2) skips one row and takes two.
            var ids = Items.Filter(filter).Sort(new[] { new Sort("Rank", SortDirection.Ascending), new Sort("Id", SortDirection.Descending) })
                .Page(new Page(1, 2)).Select(x => x.Id).ToArray();
            Assert.Equal(new[] { 4, 1 }, ids);
        }

        [Fact]
        public void FilterWithEveryLeafDroppedLeavesTheQueryAlone()
        {
            // A leaf with a null value is dropped, and with no leaf left the query comes back
            // unfiltered, so all four rows remain.
            Assert.Equal(4, Items.Filter(new FilterValue("Id", null, FilterValueOperator.EqualTo)).Count());
        }

        [Fact]
        public void UnknownPropertyIsReported()
        {
            // A property the element type lacks makes Filter throw at once.
            Assert.Throws<Exception>(() => Items.Filter(new FilterValue("Nope", 1, FilterValueOperator.EqualTo)));
            // ToList enumerates the sorted query, so the unknown sort property is reported whether
            // Sort fails eagerly or only when the query runs.
            Assert.Throws<Exception>(() => Items.Sort(new[] { new Sort("Nope", SortDirection.Ascending) }).ToList());
        }
    }

    public class CryptoTests
    {
        [Fact]
        public void HashesAndHmacMatchKnownValues()
        {
            // These are the known digests of "abc" for MD5, SHA-1 and SHA-256, compared as
            // lowercase hex.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", BitAssistant.GetHexString(Crypto.GetMd5Hash("abc")));
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", BitAssistant.GetHexString(Crypto.GetSha1Hash("abc")));
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", BitAssistant.GetHexString(Crypto.GetSha256Hash("abc")));
            // The HMAC key is passed as raw bytes and the message as a string.
            Assert.Equal("de7c9b85b8b78aa6bc8a7a36f70a90701c9db4d9", BitAssistant.GetHexString(
                Crypto.GetSha1Hmac(System.Text.Encoding.ASCII.GetBytes("key"), "The quick brown fox jumps over the lazy dog")));
        }

        [Fact]
        public void Pbkdf2IsRepeatableWithItsSalt()
        {
            byte[] salt;
            // The out overload makes a fresh salt. Passing that salt back must reproduce the hash,
            // while a different password with the same salt must not.
            var hash = Crypto.GetPbkdf2Hash("secret", out salt);
            Assert.Equal(hash, Crypto.GetPbkdf2Hash("secret", salt));
            Assert.NotEqual(hash, Crypto.GetPbkdf2Hash("secret!", salt));
        }

        [Fact]
        public void DsaAndRsaSignaturesVerifyOnlyTheSignedData()
        {
            var data = new byte[] { 1, 2, 3, 4 };
            var tampered = new byte[] { 1, 2, 3, 5 };
            // Each provider makes a fresh 1024-bit key pair. ExportCspBlob(true) includes the
            // private key used for signing, and ExportCspBlob(false) carries only the public key
            // used to verify.
            using (var dsa = new DSACryptoServiceProvider(1024))
            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                var dsaSignature = Crypto.GetDsaSignature(dsa.ExportCspBlob(true), data);
                Assert.True(Crypto.CheckDsaSignature(dsa.ExportCspBlob(false), data, dsaSignature));
                // Changing only the last byte of the data must make the same signature fail.
                Assert.False(Crypto.CheckDsaSignature(dsa.ExportCspBlob(false), tampered, dsaSignature));
                var rsaSignature = Crypto.GetRsaSha1Signature(rsa.ExportCspBlob(true), data);
                Assert.True(Crypto.CheckRsaSha1Signature(rsa.ExportCspBlob(false), data, rsaSignature));
                Assert.False(Crypto.CheckRsaSha1Signature(rsa.ExportCspBlob(false), tampered, rsaSignature));
            }
        }
    }

    public class LicenseTests
    {
        [Fact]
        public void IssuedKeyParsesAndVerifiesOnlyForItsProductAndAccount()
        {
            string privateKey, publicKey;
            using (var dsa = new DSACryptoServiceProvider(1024))
            {
                // Keys reach the license code as Base64 of the CSP blobs: the private key for
                // issuing and the public key for checking.
                privateKey = Convert.ToBase64String(dsa.ExportCspBlob(true));
                publicKey = Convert.ToBase64String(dsa.ExportCspBlob(false));
            }
            // The account key is derived from a GUID, and the product id is the base-32 text of
            // five bytes.
            var account = DsaLicenseKey.AccountKeyFromId(Guid.NewGuid());
            var product = DsaLicenseKey.Encode32(new byte[] { 1, 2, 3, 4, 5 });
            var issued = new DsaLicenseKey { ProductId = product, AccountKey = account, Features = 0xABCDE, Expiration = new DateTime(2030, 6, 1) };
            // GetString signs the key with the private key and returns its text form.
            var text = issued.GetString(privateKey);

            // Parsing needs the product and account the key was issued for, and the features and
            // expiration come back as issued.
            var parsed = DsaLicenseKey.ParseString(text, product, account);
            Assert.Equal(0xABCDE, parsed.Features);
            Assert.Equal(new DateTime(2030, 6, 1), parsed.Expiration);
            Assert.True(parsed.IsValid(publicKey));
            // A key parsed against another account still parses but fails the signature check.
            Assert.False(DsaLicenseKey.ParseString(text, product, DsaLicenseKey.AccountKeyFromId(Guid.NewGuid())).IsValid(publicKey));
            // Text that is not valid base 32 yields null rather than an exception.
            Assert.Null(DsaLicenseKey.ParseString("not base 32!"));
        }

        [Fact]
        public void Base32RoundTripsWithDashGroups()
        {
            var data = new byte[] { 0, 255, 16, 32, 64, 128, 7 };
            var text = DsaLicenseKey.Encode32(data);
            // Seven bytes are 56 bits, which at five bits per character need 12 characters,
            // written as three dash-separated groups of four.
            Assert.Equal("AD7R-AICA-QADQ", text);
            // Decode32 accepts the dashed form and returns the original seven bytes.
            Assert.Equal(data, DsaLicenseKey.Decode32(text));
        }
    }

    public class BytesTests
    {
        [Fact]
        public void StreamsAndNetworkOrder()
        {
            var output = new ByteOutputStream();
            // Network order is big-endian, so 0x01020304 becomes the bytes 1, 2, 3, 4.
            output.Write(BitAssistant.GetIntegerBytesNetwork(0x01020304));
            // Offset 1 and count 2 append only 8 and 7.
            output.Write(new byte[] { 9, 8, 7 }, 1, 2);
            var bytes = output.ToArray();
            Assert.Equal(new byte[] { 1, 2, 3, 4, 8, 7 }, bytes);
            Assert.Equal(0x01020304, BitAssistant.ToIntegerNetwork(bytes, 0));

            var input = new ByteInputStream(bytes);
            // After skipping the four integer bytes, Mark records position 4. Reset returns there,
            // so the 8 read next is read again.
            input.Skip(4);
            input.Mark();
            Assert.Equal(8, input.Read());
            input.Reset();
            var rest = new byte[10];
            // Read returns the count actually copied, 2 of the 10 asked for, and after that the
            // single-byte Read returns -1 at the end.
            Assert.Equal(2, input.Read(rest, 0, 10));
            Assert.Equal(-1, input.Read());
            Assert.True(BitAssistant.SequencesAreEqualConstantTime(new byte[] { 8, 7 }, BitAssistant.SubArray(rest, 0, 2)));
        }
    }

    public class JsonTests
    {
        [DataContract]
        public class Payload { [DataMember(Name = "n")] public string Name { get; set; } [DataMember(Name = "v")] public int Value { get; set; } }

        [Fact]
        public void DataContractJsonRoundTrips()
        {
            // Serialization uses the DataMember names, so Name and Value appear as "n" and "v".
            var json = Json.Serialize(new Payload { Name = "x", Value = 3 });
            Assert.Equal("{\"n\":\"x\",\"v\":3}", json);
            Assert.Equal(3, Json.Deserialize<Payload>(json).Value);
            // The member name maps back to the property that declares it.
            Assert.Equal("Name", Json.ConvertDataMemberNameToPropertyName(typeof(Payload), "n"));
        }
    }

    public class TextTests
    {
        public enum TrafficLight { Red = 1, AmberLight = 2 }
        public enum Signal : byte { [System.ComponentModel.DataAnnotations.Display(Name = "Go")] Green = 3 }

        [Fact]
        public void EnumBecomesJavaScript()
        {
            // This is a static setting, so it stays set for any later enum serialization in this
            // AppDomain.
            EnumGenerator.SerializePrefix = "App.";
            // Each member becomes a lower-camel-case key holding its numeric id and a display text
            // split at capitals, so AmberLight gives "amberLight" and "Amber Light". The expected
            // string keeps the two spaces after each id exactly as the generator writes them.
            Assert.Equal("App.TrafficLight = { \"red\": { \"id\": 1,  \"display\": \"Red\" }, \"amberLight\": { \"id\": 2,  \"display\": \"Amber Light\" } };",
                EnumGenerator.GetJson(new EnumTypeInfo(typeof(TrafficLight))));
            // a byte enum, and a Display attribute with only a Name, which the key falls back to
            Assert.Equal("App.Signal = { \"Go\": { \"id\": 3,  \"display\": \"Go\" } };", EnumGenerator.GetJson(new EnumTypeInfo(typeof(Signal))));
        }

        [Fact]
        public void CamelCaseAndEmbeddedResources()
        {
            // The words are joined with each later word capitalised. CamelCaseReverse puts a space
            // before each capital after the first.
            Assert.Equal("helloBigWorld", "hello big world".CamelCase(true));
            Assert.Equal("Hello Big World", "HelloBigWorld".CamelCaseReverse());
            // The resource is looked up by its full manifest resource name, and Trim drops any
            // trailing newline the file holds.
            Assert.Equal("embedded text", Embedded.GetString(typeof(TextTests).Assembly, "Lorviren.Tests.Common.Embedded.txt").Trim());
            // An unknown resource name gives null, not an exception.
            Assert.Null(Embedded.GetString(typeof(TextTests).Assembly, "missing"));
        }
    }
}
