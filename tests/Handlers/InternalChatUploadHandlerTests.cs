/*
 * Drives the chat upload handler end to end inside the hosted site AppDomain. A sideways JPEG and
 * a text file are each posted in two resumable chunks. The test then checks the assembled files on
 * disk, that the image was turned upright, the file rows logged against chat messages, and the
 * notifications published to the other chat member's channel. The database is prepared in the test
 * AppDomain first, and everything else runs in the site domain.
 */
using System;
using System.Data.Entity;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using FM.WebSync.Server;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web;
using Lorviren.Cloud.Web.Serialization;
using Lorviren.Cloud.Web.Server.Managers;
using Lorviren.Cloud.Web.Site.Handlers;
using Lorviren.Cloud.Web.Server.Database;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lorviren.Tests.Handlers
{
    public class InternalChatUploadHandlerTests
    {
        /// <summary>A 40×20 JPEG whose EXIF orientation (6) says it is to be turned a quarter clockwise.</summary>
        private static byte[] SidewaysJpeg()
        {
            var memory = new MemoryStream();
            // A blank 40×20 bitmap is enough, because the check below only looks at its
            // dimensions.
            using (var bitmap = new Bitmap(40, 20)) bitmap.Save(memory, ImageFormat.Jpeg);
            var jpeg = memory.ToArray();
            var app1 = new byte[] { 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0,
                (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0, 1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, 6, 0, 0, 0, 0, 0, 0, 0 };
            // The APP1 segment is spliced in right after the two-byte start-of-image marker, ahead
            // of the encoder's own segments.
            return jpeg.Take(2).Concat(app1).Concat(jpeg.Skip(2)).ToArray();
        }

        private static void Upload(MWIdentity user, int chatId, string id, string name, byte[] content)
        {
            // Integer halving gives any odd byte to the second chunk, so the 23-byte text goes as
            // 11 bytes and then 12.
            int half = content.Length / 2;
            var chunks = new[] { content.Take(half).ToArray(), content.Skip(half).ToArray() };
            for (int i = 0; i < 2; i++)
            {
                var body = new MemoryStream();
                Action<string> text = s => { var b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
                // Each chunk is the single "file" part of a multipart body with boundary B.
                text("--B\r\nContent-Disposition: form-data; name=\"file\"; filename=\"blob\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                body.Write(chunks[i], 0, chunks[i].Length);
                text("\r\n--B--\r\n");
                // The resumable parameters carry the chunk number counted from 1, two chunks in
                // all, the full size, and a per-upload identifier that also names the folder the
                // file is assembled in.
                var query = "internalChatId=" + chatId + "&resumableChunkNumber=" + (i + 1) + "&resumableTotalChunks=2&resumableTotalSize=" + content.Length
                    + "&resumableIdentifier=" + id + "&resumableFilename=" + name;
                // Each chunk must be accepted with status 200, sent as the given authenticated
                // user.
                Assert.Equal(200, HandlerRequest.Run(new InternalChatUploadHandler(), "POST", "Handlers/InternalChatUpload.axd", query,
                    "multipart/form-data; boundary=B", body.ToArray(), user).Item1);
            }
        }

        [Fact]
        public void ChunksOfAnImageAndATextFileAreStoredLoggedAndAnnounced()
        {
            // Migration happens here in the test AppDomain, before the body runs in the site
            // domain.
            TestDatabase.Ensure();
            HandlerRequest.InSite(Uploads);
        }

        private static void Uploads()
        {
            Database.SetInitializer<LorvirenDb>(null); // migrated by TestDatabase
            // Static settings are per AppDomain, so the site domain needs its own initialisation.
            SerializationSettings.Initialize();
            var id = Guid.NewGuid().ToString("N");
            // The names and subdomain carry a fresh GUID, so repeated runs never reuse a
            // subdomain.
            var company = new Company { Name = "Upload " + id, Subdomain = "upload" + id };
            var sender = new User { Username = "sender@" + id + ".example", DisplayName = "Sender", Company = company };
            var other = new User { Username = "other@" + id + ".example", DisplayName = "Other", Company = company };
            using (var db = new LorvirenDb())
            {
                db.Users.Add(sender);
                db.Users.Add(other);
                db.SaveChanges();
            }
            var chat = InternalChatManager.CreateInternalChat(new InternalChat { User1 = sender.Id, User2 = other.Id });
            var listener = WebSyncServer.Connect();
            // Subscribing to the other member's channel, /{companyId}/user/{userId}, captures what
            // each upload announces to them.
            WebSyncServer.Subscribe(listener, "/" + company.Id + "/user/" + other.Id);
            var user = new MWIdentity { UserID = sender.Id, IsAuthenticated = true };

            var photo = SidewaysJpeg();
            // The suffixes i and t keep the two uploads' identifiers, and so their folders, apart.
            Upload(user, chat.Id, id + "i", "photo.jpg", photo);
            Upload(user, chat.Id, id + "t", "notes.txt", Encoding.UTF8.GetBytes("first half, second half"));

            var folder = Path.Combine(HandlerRequest.AppPath, "App_Data", "InternalChatFiles");
            Assert.Equal(new[] { "photo.jpg" }, Directory.GetFiles(Path.Combine(folder, id + "i")).Select(Path.GetFileName));
            using (var image = Image.FromFile(Path.Combine(folder, id + "i", "photo.jpg")))
                Assert.Equal(new Size(20, 40), image.Size);
            Assert.Equal("first half, second half", File.ReadAllText(Path.Combine(folder, id + "t", "notes.txt")));
            using (var db = new LorvirenDb())
            {
                // File rows are reached through the sender's messages in this chat and ordered by
                // Id, which is upload order.
                var logged = db.InternalChatMessages.Where(m => m.InternalChatId == chat.Id && m.UserId == sender.Id)
                    .Select(m => m.InternalChatFile).Where(f => f.UserId == sender.Id).OrderBy(f => f.Id).ToList();
                // Sizes are the full uploaded lengths; the text is 23 UTF-8 bytes.
                Assert.Equal(new[] { id + "i photo.jpg " + photo.Length, id + "t notes.txt 23" },
                    logged.Select(f => f.UniqueIdentifier + " " + f.Filename + " " + f.SizeInBytes));
            }
            // For each upload, a message notification comes first and a file notification second.
            // The file name sits either directly on InternalChatFile or inside the message's
            // InternalChatFile.
            Assert.Equal(new[] { "internalchatmessage photo.jpg", "internalchatfile photo.jpg", "internalchatmessage notes.txt", "internalchatfile notes.txt" },
                listener.Received.Select(p => JObject.Parse(p.DataJson)).Select(n => n["NotificationType"] + " " + (n["InternalChatFile"] as JObject ?? n["InternalChatMessage"]["InternalChatFile"])["Filename"]));
            WebSyncServer.Disconnect(listener);
        }
    }
}
