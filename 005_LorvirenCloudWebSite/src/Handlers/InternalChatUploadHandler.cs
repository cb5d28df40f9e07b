using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server;
using Lorviren.Cloud.Web.Server.Helpers;
using Lorviren.Cloud.Web.Server.Managers;
using log4net;

namespace Lorviren.Cloud.Web.Site.Handlers
{
    /// <summary>
    /// Receives a file for an internal chat in numbered chunks and stores each as "N.part" in a
    /// folder named by the upload identifier. Once every chunk is present it merges them into one
    /// file, logs the file and a chat message, and notifies the other chat users.
    /// </summary>
    public class InternalChatUploadHandler : IHttpHandler
    {
        private static readonly object MergeLock = new object();

        protected virtual bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // The trailing separator stops a sibling such as "InternalChatFiles2" from matching
            // "InternalChatFiles". It also means a path equal to the folder itself is not counted
            // as inside it.
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public void ProcessRequest(HttpContext context)
        {
            var log = LogManager.GetLogger(typeof(InternalChatUploadHandler));

            try
            {
                int internalChatId = int.Parse(context.Request["internalChatId"]);
                int resumableChunkNumber = int.Parse(context.Request["resumableChunkNumber"]); //chunk we are currently on [1 or greater]
                int resumableTotalChunks = int.Parse(context.Request["resumableTotalChunks"]); //total number of chunks for file
                long resumableTotalSize = long.Parse(context.Request["resumableTotalSize"]); //total size of file
                string resumableIdentifier = context.Request["resumableIdentifier"]; //unique string for each file
                
                string uploadsRootPath = System.IO.Path.Combine(WebUtilities.GetRootAppDataPath(), "InternalChatFiles");
                string chunkDirPath = System.IO.Path.Combine(uploadsRootPath, resumableIdentifier);
                string filePath = System.IO.Path.Combine(chunkDirPath, context.Request["resumableFilename"] ?? context.Request["filename"]);
                string chunkPath = System.IO.Path.Combine(chunkDirPath, resumableChunkNumber + ".part");

                // The identifier and the client filename both come from the request. This keeps
                // the chunk folder under the uploads root and the merged file under the chunk
                // folder.
                if (!IsInsideFolder(uploadsRootPath, chunkDirPath) || !IsInsideFolder(chunkDirPath, filePath))
                {
                    context.Response.StatusCode = 400;
                    return;
                }

                if (context.Request.HttpMethod == "POST")
                {
                    // upload chunk
                    context.Response.ContentType = "application/json";                    
                    var chunk = new BinaryReader(context.Request.Files[0].InputStream).ReadBytes(context.Request.Files[0].ContentLength);

                    if (!Directory.Exists(chunkDirPath))
                    {
                        Directory.CreateDirectory(chunkDirPath);
                    }

                    // Re-sending the same chunk number overwrites its part file, so the count
                    // below does not grow.
                    File.WriteAllBytes(chunkPath, chunk);

                    // If all chunks have been uploaded, merge them into original file
                    string[] fileList = Directory.GetFiles(chunkDirPath, "*.part");

                    // The check counts part files on disk, so a late chunk can trigger the merge
                    // even if it is not the last-numbered one.
                    if (fileList.Length == resumableTotalChunks)
                    {
                        FileStream finalStream;
                        lock (MergeLock) //the last two chunks may arrive at once: only one request merges them
                        {
                            // A request that finds the file already created has lost the race and
                            // leaves the merge to the winner.
                            if (File.Exists(filePath)) {
                                return;
                            }
                            finalStream = File.Create(filePath); //will effectively overwrite an existing file at this path
                        }

                        using (finalStream)
                        {
                            // The sort is numeric, so "10.part" comes after "9.part" rather than
                            // after "1.part".
                            foreach (string chunkFile in fileList.OrderBy(s => int.Parse(Path.GetFileNameWithoutExtension(s))))
                            {
                                // There are six checks with a 500 ms sleep after each failure, so
                                // the merge waits about 3 seconds before giving up on a chunk.
                                int retriesCount = 0; //just in case there is some abnormality (and there should not be), don't want to spin forever so there is this...
                                bool unlocked = false;
                                do
                                {
                                    // Another request may still be writing this chunk with
                                    // WriteAllBytes.
                                    if (!IsFileLocked(new FileInfo(chunkFile)))
                                    {
                                        unlocked = true;
                                        break;
                                    }

                                    Thread.Sleep(500);
                                    retriesCount++;
                                } while (retriesCount <= 5);

                                if(!unlocked)
                                    throw new Exception("What the heck...");

                                using (FileStream chunkStream = File.OpenRead(chunkFile))
                                {
                                    chunkStream.CopyTo(finalStream);
                                }

                                // Each chunk is deleted only after it has been copied, so a
                                // failure part way leaves the remaining chunks on disk.
                                File.Delete(chunkFile);
                            }
                        }

                        // This runs after the merged stream is disposed, so the whole file is on
                        // disk.
                        if(ImageHelpers.IsImage(filePath)) //we cannot trust the extension on the client!!
                        {
                            ImageHelpers.RotateToNoneUsingExif(filePath);
                        }
                        
                        var identity = AuthenticationManager.GetCurrentIdentity(HttpContext.Current); //this is needed by the next two calls...
                        
                        //first, log the file
                        var internalChatFile = InternalChatFileManager.LogInternalChatFile(identity.UserID, new InternalChatFile()
                        {
                            UniqueIdentifier = resumableIdentifier,
                            Filename = Path.GetFileName(filePath),
                            SizeInBytes = resumableTotalSize,
                            InternalChatId = internalChatId
                        });

                        //next create an internal chat message that has an internal chat property and an internal chat file property...
                        var internalChatMessage = InternalChatMessageManager.LogInternalChatMessage(internalChatId, identity.UserID, new InternalChatMessage()
                        {
                            InternalChatId = internalChatId,
                            InternalChatFileId = internalChatFile.Id //this points to a file messaged sent over internal chat...
                        });
                        internalChatMessage.InternalChatFile = internalChatFile; //so both internal chat file and internal chat message control instances have internal chat file at the internal chat message level...
                        
                        InternalChatManager.NotifyOtherUsers(internalChatId, identity.UserID, new InternalChatMessageNotification()
                        {
                            InternalChatMessage = internalChatMessage
                        });

                        InternalChatManager.NotifyOtherUsers(internalChatId, identity.UserID, new InternalChatFileNotification()
                        {
                            InternalChatFile = internalChatMessage.InternalChatFile
                        });
                    }
                }    
                else
                {                   
                    // A GET asks whether a chunk is already stored. A 404 makes the client upload
                    // it, and the default 200 lets it skip.
                    if (!File.Exists(chunkPath))
                    {
                        context.Response.StatusCode = 404;
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(e);

                // A bare throw rethrows with the original stack trace after logging.
                throw;
            }
        }

        public bool IsReusable
        {
            get
            {
                // ASP.NET creates a new handler instance for every request.
                return false;
            }
        }
    }
}
