using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Common.Licensing
{
  /// <summary>
  /// Licence key holding feature flags, a day count from Epoch and a DSA signature. Product id and
  /// account key are signed but not carried in the key string.
  /// </summary>
  public class DsaLicenseKey
  {
    #region Product/Distribution Information

    private byte[] _ProductIdData = null;
    /// <summary>
    /// A value provided by the distributor.
    /// </summary>
    public byte[] ProductIdData
    {
      get
      {
        return _ProductIdData;
      }

      set
      {
        // A multiple of 5 bytes encodes to whole 8-character base-32 groups, so the text needs no
        // padding.
        if (value != null && value.Length % 5 != 0)
          throw new Exception("Value length must be a multiple of 5.");

        _ProductIdData = value;
      }
    }

    /// <summary>
    /// A value provided by the distributor.
    /// </summary>
    public string ProductId
    {
      get
      {
        return Encode32(ProductIdData);
      }

      set
      {
        ProductIdData = Decode32(value);
      }
    }

    private byte[] _AccountKeyData = null;
    /// <summary>
    /// The calculated key for the customer.
    /// </summary>
    public byte[] AccountKeyData
    {
      get
      {
        return _AccountKeyData;
      }

      set
      {
        // Same 5-byte rule as ProductIdData, for padding-free base-32.
        if (value != null && value.Length % 5 != 0)
          throw new Exception("Value length must be a multiple of 5.");

        _AccountKeyData = value;
      }
    }

    /// <summary>
    /// The key provided by the customer.
    /// </summary>
    public string AccountKey
    {
      get
      {
        return Encode32(AccountKeyData);
      }

      set
      {
        AccountKeyData = Decode32(value);
      }
    }

    #endregion

    #region License Information

    private int _Features = 0;
    /// <summary>
    /// Bit flags which represent enabled or disabled features for the licensing key.
    /// </summary>
    public int Features
    {
      get
      {
        return _Features;
      }

      set
      {
        // Limited to 24 bits (16777215 = 2^24 - 1) because it is written with Write24.
        if (value > 16777215 || value < 0)
          throw new Exception("Value must be positive and less than or equal to 16777215.");

        _Features = value;
      }
    }

    private static DateTime Epoch = new DateTime(1970, 1, 1);
    /// <summary>
    /// 65535 days is the largest count Write16 can hold, so later expirations are rejected.
    /// </summary>
    private static DateTime Overflow = Epoch.AddDays(65535);

    /// <summary>
    /// The date that the license expires.
    /// </summary>
    private DateTime _Expiration;
    public DateTime Expiration
    {
      get
      {
        return _Expiration;
      }

      set
      {
        if (value < Epoch || value > Overflow)
          throw new Exception(String.Format("Value must be between {0} and {1}", Epoch.ToString("yyyy-MM-dd"), Overflow.ToString("yyyy-MM-dd")));

        _Expiration = value;
      }
    }

    /// <summary>
    /// A signature calculated by the distributor which can be validated by the customer.
    /// </summary>
    public byte[] Signature { get; set; }

    #endregion

    #region Functionality

    /// <summary>
    /// Verifies that the license key is valid based on bit flags, expiration date and digital signature.
    /// </summary>
    public bool IsValid(string publicKey)
    {
      // Whole days only: the int cast drops the time of day, so 10.75 days after Epoch signs as
      // 10.
      int exp = (int)Expiration.Subtract(Epoch).TotalDays;

      // Must write the same fields in the same order as GetString, or the signature never matches.
      ByteOutputStream stream = new ByteOutputStream();
      NetworkBuffer.Write(ProductIdData, stream);
      NetworkBuffer.Write(AccountKeyData, stream);
      NetworkBuffer.Write24(Features, stream);
      NetworkBuffer.Write16(exp, stream);

      return Crypto.CheckDsaSignature(Convert.FromBase64String(publicKey), stream.ToArray(), Signature);
    }

    /// <summary>
    /// Generates a license key string based on licensing information along with a digital signature.
    /// </summary>
    public string GetString(string privateKey)
    {
      int exp = (int)Expiration.Subtract(Epoch).TotalDays;

      ByteOutputStream signedDataStream = new ByteOutputStream();
      NetworkBuffer.Write(ProductIdData, signedDataStream);
      NetworkBuffer.Write(AccountKeyData, signedDataStream);
      NetworkBuffer.Write24(Features, signedDataStream);
      NetworkBuffer.Write16(exp, signedDataStream);

      var signature = Crypto.GetDsaSignature(Convert.FromBase64String(privateKey), signedDataStream.ToArray());

      // The key string carries only features, expiration and signature. The verifier must supply
      // product id and account key again.
      ByteOutputStream stream = new ByteOutputStream();
      NetworkBuffer.Write24(Features, stream);
      NetworkBuffer.Write16(exp, stream);
      NetworkBuffer.Write(signature, stream);

      return Encode32(stream.ToArray());
    }

    /// <summary>
    /// Parses the specified license key into a license object with information.
    /// </summary>
    public static DsaLicenseKey ParseString(string licenseKey)
    {
      return ParseString(licenseKey, null, null);
    }

    /// <summary>
    /// Parses the specified license key into a license object with information.
    /// </summary>
    public static DsaLicenseKey ParseString(string licenseKey, string productId, string accountKey)
    {
      if (licenseKey == null)
        return null;

      // Dashes are stripped, and invalid base-32 gives null rather than an exception.
      byte[] data = Decode32(licenseKey);
      
      // Verify that this is a valid Base32 encoded string.
      if (data == null)
        return null;

      ByteInputStream stream = new ByteInputStream(data);
      int features = NetworkBuffer.Read24(stream);
      int exp = NetworkBuffer.Read16(stream);
      // Everything after the first 5 bytes (3 for features, 2 for expiration) is the signature.
      byte[] signature = NetworkBuffer.Read(stream.Available, stream);

      // A null productId or accountKey decodes to null data, which the setters accept. The
      // signature is not checked here; IsValid does that.
      return new DsaLicenseKey() { ProductId = productId, AccountKey = accountKey, Features = features, Expiration = Epoch.AddDays(exp), Signature = signature };
    }

    public static string AccountKeyFromId(Guid accountId)
    {
      byte[] id = accountId.ToByteArray();

      // Reverses the GUID bytes only on little-endian hosts. Changing this changes every derived
      // account key.
      if (BitConverter.IsLittleEndian)
        Array.Reverse(id);

      var sha1 = Crypto.GetSha256Hash(id);

      // 10 hash bytes encode to 16 characters, shown as four dash-separated groups of four.
      return Encode32(sha1.Take(10).ToArray());
    }

    /// <summary>
    /// Converts a byte array into a base-32 encoded string.
    /// </summary>
    public static string Encode32(byte[] data)
    {
      try
      {
        // Strips '=' padding, then inserts a dash after every 4 characters, so "ABCDEFGH" becomes
        // "ABCD-EFGH". Any failure returns null.
        return Regex.Replace(Encoding.Base32.ToString(data).TrimEnd('='), ".{4}", "$0-").TrimEnd('-');
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Converts a data32 encoded string to a byte array.
    /// </summary>
    public static byte[] Decode32(string data32)
    {
      try
      {
        // Dashes are ignored wherever they appear, so grouped and ungrouped keys decode alike.
        data32 = String.Join("", data32.Split('-'));
        return Encoding.Base32.ToBytes(data32);
      }
      catch
      {
        return null;
      }
    }

    #endregion
  }
}
