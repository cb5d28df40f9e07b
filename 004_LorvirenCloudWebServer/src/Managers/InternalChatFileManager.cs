/*
 * Stores and serves files attached to one-to-one chats: each record lives in the database, and its
 * bytes sit on disk at the path built by GetChatFilePath. Lookup and deletion check the disk copy
 * through that path, so a record whose file is gone reads as missing. GenerateToken and
 * ParseFileToken wrap a file id in an AES token and turn it back into a file record through the
 * lookup.
 */
using Lorviren.Cloud.Web.Server.Database;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Extensions;
using System.Web.Hosting;
using Lorviren.Cloud.Web.Cryptography;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class InternalChatFileManager
    {
        public static List<InternalChatFile> GetInternalChatFiles(int chatId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                // Returns at most the 25 newest non-deleted files of the chat, newest first.
                // Include loads User and InternalChat now, because the context is disposed on
                // return.
                return db.InternalChatFiles
                    .Include(icm => icm.User)
                    .Include(icm => icm.InternalChat)
                    .Where(file => file.InternalChat.Id == chatId && file.IsDeleted == false)
                    .OrderByDescending(m => m.CreatedOn)
                    .Take(25)
                    .ToList();
            }
        }

        public static InternalChatFile LogInternalChatFile(int currentUserId, InternalChatFile internalChatFile)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                // The uploader is always taken from currentUserId, overwriting any UserId the
                // caller set; User is loaded after saving so the result comes back filled in.
                internalChatFile.UserId = currentUserId;
                db.InternalChatFiles.Add(internalChatFile);
                db.SaveChanges();
                internalChatFile.User = db.Users.Find(internalChatFile.UserId);
                return internalChatFile;
            }
        }

        public static InternalChatFile GetInternalChatFile(int fileId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                InternalChatFile result = db.InternalChatFiles
                    .Include(f => f.InternalChat)
                    .Where(f => f.Id == fileId)
                    .FirstOrDefault();

                if (result != null)
                {
                    string localPath = GetChatFilePath(result);

                    // A record is returned only if its file is still on disk, so a file removed by
                    // DeleteInternalChatFile also comes back null.
                    if (!File.Exists(localPath))
                    {
                        return null;
                    }

                    return result;
                }

                return null;
            }
        }
        
        public static string GenerateToken(int fileId, DateTime timestamp)
        {
            return AES.GenerateIDToken(fileId, timestamp);
        }

        public static InternalChatFile ParseFileToken(string token)
        {
            // int.Parse throws if the decoded token text is not an integer; an unknown id or a
            // missing file yields null.
            int iFileId = int.Parse(AES.ParseIDToken(token));
            return GetInternalChatFile(iFileId);
        }

        public static void DeleteInternalChatFile(int fileId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                InternalChatFile result = db.InternalChatFiles
                    .Include(f => f.InternalChat)
                    .Where(f => f.Id == fileId)
                    .FirstOrDefault();

                if (result != null)
                {
                    string localPath = GetChatFilePath(result);

                    if (File.Exists(localPath))
                    {
                        // The disk copy goes first, and the row is then only flagged IsDeleted; if
                        // File.Delete throws, the flag is not saved.
                        File.Delete(localPath);
                    }

                    result.IsDeleted = true;
                    db.SaveChanges();
                }
            }
        }

        public static string GetChatFilePath(InternalChatFile file)
        {
            string internalChatPath = Path.Combine(InternalChatFile.RootFolder, "InternalChatFiles");

            if (!Directory.Exists(internalChatPath))
            {
                Directory.CreateDirectory(internalChatPath);
            }

            // Example: RootFolder D:\data, UniqueIdentifier abc and Filename x.pdf give
            // D:\data\InternalChatFiles\abc\x.pdf. Only the InternalChatFiles folder is created
            // here, and a null part becomes an empty string, which Path.Combine skips.
            return Path.Combine(internalChatPath, file.UniqueIdentifier ?? string.Empty, file.Filename ?? string.Empty);
        }
    }
}
