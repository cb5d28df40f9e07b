/*
 * Turns request data into a QR code returned as JSON. Page_Load takes the raw request body or,
 * when there is none, turns the query string into a JSON object. It compresses that text with Zip
 * and encodes the Base64 result as a 600x600 QR code at the lowest error-correction level. The
 * bitmap is written as a data URI under the key data. Any exception is serialized under the key
 * error instead.
 */
namespace Lorviren.Cloud.Web.Site
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Text;
    using Newtonsoft.Json;
    using ZXing;
    using ZXing.Common;
    using ZXing.QrCode;
    using ZXing.QrCode.Internal;
    public partial class GenerateCode : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                string json = string.Empty;
                // With no body, the query keys become a flat JSON object, e.g. ?a=1&b=2 gives
                // {"a":"1","b":"2"}. Request.Params also includes form values, cookies and server
                // variables, not just the query string.
                if (Request.ContentLength == 0)
                {
                    if (Request.Params.Count == 0)
                        throw new InvalidOperationException("Request cannot be empty");

                    json = JsonConvert.SerializeObject(Request.QueryString.AllKeys.ToDictionary(key => key, key => Request.QueryString[key]));
                }
                else
                {
                    // Rewinds the input stream in case something earlier in the pipeline already
                    // read it, so the whole body is returned.
                    Request.InputStream.Position = 0;
                    using (StreamReader reader = new StreamReader(Request.InputStream))
                    {
                        json = reader.ReadToEnd();
                    }
                }

                BarcodeWriter writer = new BarcodeWriter
                {
                    Options = new QrCodeEncodingOptions { Width = 600, Height = 600 }
                };
                writer.Format = BarcodeFormat.QR_CODE;
                ((QrCodeEncodingOptions)writer.Options).ErrorCorrection = ErrorCorrectionLevel.L;
                Bitmap bm = writer.Write(Zip(json));
                using (bm)
                using (var ms = new System.IO.MemoryStream())
                {
                    // Serialized as BMP to match the image/bmp media type put in the data URI
                    // below.
                    bm.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    var bytes = ms.ToArray();
                    var base64 = "data:image/bmp;base64," + Convert.ToBase64String(bytes);
                    var barcode = new Dictionary<string, string>();
                    barcode.Add("data", base64);
                    this.json.Text = JsonConvert.SerializeObject(barcode);
                }
            }
            catch(Exception ec)
            {
                var barcode = new Dictionary<string, string>();
                // The whole exception object is serialized to JSON and stored as the string value
                // of error, so the response holds JSON nested inside a JSON string.
                barcode.Add("error", JsonConvert.SerializeObject(ec));
                this.json.Text = JsonConvert.SerializeObject(barcode);
            }
        }
        /// <summary>
        /// Compresses text into Base64. The first four bytes hold the byte length of the
        /// uncompressed UTF-16 text, in BitConverter's machine byte order, and the GZip stream
        /// follows them. Example: "ab" is 4 bytes in UTF-16, so the prefix encodes 4.
        /// </summary>
        private string Zip(string text)
        {
            byte[] buffer = Encoding.Unicode.GetBytes(text);
            var ms = new MemoryStream();
            // leaveOpen true keeps ms usable after the GZip stream is disposed. That disposal is
            // what flushes the final compressed block and footer into ms.
            using (var zipStream = new GZipStream(ms, CompressionMode.Compress, true))
                zipStream.Write(buffer, 0, buffer.Length);

            // Writing left the position at the end, so it is rewound before the compressed bytes
            // are copied out.
            ms.Position = 0;

            var compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);

            // Four extra bytes at the front receive the length, and the compressed data is copied
            // after them at offset 4.
            var gzBuffer = new byte[compressed.Length + 4];
            System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
            System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
            return Convert.ToBase64String(gzBuffer);
        }
    }
}
