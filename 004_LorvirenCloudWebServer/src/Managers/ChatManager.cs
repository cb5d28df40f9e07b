/*
 * Static helpers that store and query waiting-room chat requests, their chats and messages, each
 * call opening its own LorvirenDb context and disposing it before returning. ProcessChatRequest
 * creates a chat and its request, the list methods pick requests by handled state and company
 * subdomain, and HandleChatRequest, EndChat and ExpireEmptyChats move requests and chats into the
 * handled and ended states. ExpireEmptyChats uses WebSync subscriber counts to give chats with no
 * listening client a grace period before ending them and publishing removal messages. Returned
 * entities outlive their context, so navigation properties not loaded with Include may not be
 * readable afterwards.
 */
using FM.WebSync.Server;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Models.WaitingRoom;
using ChatMessage = Lorviren.Cloud.Models.WaitingRoom.ChatMessage;
using Lorviren.Cloud.Web.I18n;
using Lorviren.Cloud.Web.Server.Database;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
namespace Lorviren.Cloud.Web.Server.Managers
{
    public class ChatManager
    {
        public static ChatRequest ProcessChatRequest(ChatRequest chatRequest, Guid? userClientId)
        {
            using (var db = new LorvirenDb())
            {
                // The chat gets a fresh Guid and is linked to the request, so a single SaveChanges
                // inserts both rows together.
                var id = Guid.NewGuid();
                var chat = db.Chats.Create();
                chat.Id = id;
                chat.UserClientId = userClientId;
                db.Chats.Add(chat);
                chatRequest.Chat = chat;
                db.ChatRequests.Add(chatRequest);
                db.SaveChanges();
                // The User is only looked up when UserId is positive; otherwise whatever User the
                // caller set on the request is returned unchanged.
                if (chatRequest.UserId > 0)
                {
                    var user = db.Users.SingleOrDefault(u => u.Id == chatRequest.UserId);
                    chatRequest.User = user;
                }
                return chatRequest;
            }
        }
        /// <summary>
        /// Requests still waiting for an operator: not handled, in a chat that is neither ended nor
        /// deleted, not deleted themselves, and belonging to the given company subdomain.
        /// </summary>
        public static List<ChatRequest> GetUnhandledChatRequests(string subdomain)
        {
            using (var db = new LorvirenDb())
            {
                return db.ChatRequests.Include(c => c.Chat).Include(c => c.User).Where(
                    r => r.IsHandled == false
                    && r.Chat.IsEnded == false
                    && r.Chat.IsDeleted == false
                    && r.IsDeleted == false
                    && r.Company.Subdomain == subdomain
                    ).ToList();
            }
        }

        /// <summary>
        /// Same filters as the unhandled list except IsHandled must be true, so each open request
        /// shows up in exactly one of the two lists.
        /// </summary>
        public static List<ChatRequest> GetActiveChats(string subdomain)
        {
            using (var db = new LorvirenDb())
            {
                return db.ChatRequests.Include(c => c.Chat).Include(c => c.User).Where(
                    r => r.IsHandled && !r.Chat.IsEnded && !r.Chat.IsDeleted && !r.IsDeleted && r.Company.Subdomain == subdomain
                    ).ToList();
            }
        }

        public static ChatMessage RecordChatMessage(Guid chatId, string messageText, int? userId)
        {
            using (var db = new LorvirenDb())
            {

				// Encoding comes before the newline replacement so the inserted br tags stay
				// markup; for example "a<b\r\nc" is stored as "a&lt;b<br />c".
				messageText = HttpUtility.HtmlEncode(messageText);
				// The pattern treats \r\n, a lone \r and a lone \n each as one line break.
				messageText = System.Text.RegularExpressions.Regex.Replace(messageText, @"\r\n?|\n", "<br />");
				var chat = db.Chats.SingleOrDefault(c => c.Id == chatId);
                var chatMessage = db.ChatMessages.Create();
                chatMessage.Chat = chat;
                chatMessage.Text = messageText;
                chatMessage.UserId = userId;
                db.ChatMessages.Add(chatMessage);
                db.SaveChanges();
                return chatMessage;
            }
        }

        /// <summary>
        /// The caller's list is changed in place and returned: an intro goes in front of its
        /// entries, and a bracketed transcript is appended only if the chat has messages.
        /// </summary>
        public static List<string> GetChatTransferMessages(int chatRequestId, List<string> messages)
        {
            using (var db = new LorvirenDb())
            {
                var chatRequest = db.ChatRequests.Include(cr => cr.Chat).Where(cr => cr.Id == chatRequestId).FirstOrDefault();
                // GetChatMessages opens its own context and returns the messages oldest first, so
                // the transcript follows the conversation order.
                var chatMessages = GetChatMessages(chatRequest.ChatId);
                // The intro is inserted at index 0, ahead of anything the caller already placed in
                // the list.
                messages.Insert(0, i18n.TranslatedString("lorviren_evisit_transfer_session_intro", new Dictionary<string, string>() { { "Name", chatRequest.DisplayName } }, AuthenticationManager.CurrentIdentity));
                if (chatMessages.Count > 0)
                {
                    messages.Add(i18n.TranslatedString("lorviren_evisit_transfer_session_transcript_start", AuthenticationManager.CurrentIdentity));
					foreach (var chatMessage in chatMessages)
					{
						// A message with no User is taken to come from the requester and is
						// labelled with the request's DisplayName.
						string name = chatMessage.User == null ? chatRequest.DisplayName : chatMessage.User.DisplayName;
						string text = chatMessage.Text;
						messages.Add(String.Format("{0}: {1}", name, text));
					}
					messages.Add(i18n.TranslatedString("lorviren_evisit_transfer_session_transcript_end", AuthenticationManager.CurrentIdentity));
                }
                return messages;
				
            }
        }

        public static List<ChatMessage> GetChatMessages(Guid chatId)
        {
            using (var db = new LorvirenDb())
            {
                return db.ChatMessages.Include(c => c.Chat).Include(c => c.User).Where(cr => cr.ChatId == chatId).OrderBy(cr => cr.CreatedOn).ToList();
            }
        }

        /// <summary>
        /// Returns null when no request exists for the chat; otherwise marks it handled and returns
        /// it.
        /// </summary>
        public static ChatRequest HandleChatRequest(Guid chatId)
        {
            using (var db = new LorvirenDb())
            {
                // GetChatRequest loads the request in a different, already disposed context, so it
                // is attached here to let this context track the IsHandled change and save it.
                var chatRequest = ChatManager.GetChatRequest(chatId);
                if (chatRequest == null)
                {
                    return null;
                }
                db.ChatRequests.Attach(chatRequest);
                chatRequest.IsHandled = true;
                db.SaveChanges();
                return chatRequest;
            }
        }

        public static void EndChat(Guid chatId)
        {
            using (var db = new LorvirenDb())
            {
                // Find checks entities already tracked by the context before querying the
                // database.
                var chat = db.Chats.Find(chatId);
                chat.IsEnded = true;
                db.SaveChanges();
            }
        }

        public static bool IsUsersChat(Guid chatId, Guid? clientId)
        {
            using (var db = new LorvirenDb())
            {
                var chat = db.Chats.Find(chatId);
                // Both ids are nullable, so a chat with no client and a null clientId compare as
                // equal and return true.
                return chat.UserClientId == clientId;
            }
        }

        /// <summary>
        /// SingleOrDefault returns null when nothing matches and throws if more than one request
        /// shares the chat id.
        /// </summary>
        public static ChatRequest GetChatRequest(Guid chatId)
        {
            using (var db = new LorvirenDb())
            {
                return db.ChatRequests.Include(c => c.Chat).Include(c => c.User).Include(c => c.Company)
                    .SingleOrDefault(
                    r => r.ChatId == chatId
                    );
            }
        }

        public static ChatRequest GetChatRequest(int chatRequestId)
        {
            using (var db = new LorvirenDb())
            {
                return db.ChatRequests.Include(c => c.Chat).Include(c => c.User).Include(c => c.Company)
                    .SingleOrDefault(
                    r => r.Id == chatRequestId
                    );
            }
        }

        /// <summary>
        /// Finds an open, non-deleted request by the sender's Identifier and the target phone
        /// number; nothing is included, so Chat and User are not loaded on the result.
        /// </summary>
        public static ChatRequest GetChatRequestByPhone(string from, string to)
        {
            using (var db = new LorvirenDb())
            {
                return db.ChatRequests.Where(
                    r => r.IsDeleted == false && r.Identifier == from && r.TargetPhoneNumber == to && r.Chat.IsEnded == false
                    ).FirstOrDefault();
            }
        }

        public static void SetUsersChat(Guid chatId, Guid clientId)
        {
            using (var db = new LorvirenDb())
            {
                var chat = db.Chats.Find(chatId);
                chat.UserClientId = clientId;
                db.SaveChanges();
            }
        }

        /// <summary>
        /// A chat with no subscribers on its request's channel gets a deadline of 1.25 times the
        /// server timeout, for example 30000 ms becomes 37500 ms; if it is still empty on a later
        /// pass after the deadline, the request is handled and the chat ended.
        /// </summary>
        public static void ExpireEmptyChats()
        {
            using (var db = new LorvirenDb())
            {
				var chatRequests = db.ChatRequests.Include(c => c.Chat).Where(
                    r => 
                    r.Chat.IsEnded == false
                    && r.Chat.IsDeleted == false
                    && r.IsDeleted == false
                    ).ToList();
                foreach (var chatRequest in chatRequests)
                {
                    // Zero subscribers means no client is listening on the request's channel at
                    // the time of this pass.
                    if (WebSyncServer.GetSubscribedClientCount(chatRequest.Channel) <= 0)
                    {
                        if (chatRequest.ExpireAt == null)
                        {
                            chatRequest.ExpireAt = DateTime.UtcNow.AddMilliseconds(Config.Current.Server.Timeout * 1.25);
                        }
                        else if(chatRequest.ExpireAt < DateTime.UtcNow)
                        {
                            // Saving before publishing means clients told to drop the request will
                            // not find it active again when they reload the lists.
                            chatRequest.IsHandled = true;
                            chatRequest.Chat.IsEnded = true;
                            db.SaveChanges();
							// The removal is sent to both waiting-room channels because a request
							// may appear in either the unhandled list or the active list.
							if (chatRequest.Company != null)
							{
								var channelRequest = String.Format("/{0}/waitingroom/chatRequests", chatRequest.Company.Subdomain);
								var messageRequest = JsonConvert.SerializeObject(new { type = "remove", data = chatRequest });
								WebSyncServer.Publish(channelRequest, messageRequest);
								var channelActive = String.Format("/{0}/waitingroom/activeChats", chatRequest.Company.Subdomain);
								var messageActive = JsonConvert.SerializeObject(new { type = "remove", data = chatRequest });
								WebSyncServer.Publish(channelActive, messageActive);
							}
                        }
                    }
                    else
                    {
                        // A client being present again clears any pending deadline, so the grace
                        // period restarts from scratch the next time the channel is empty.
                        chatRequest.ExpireAt = null;
                    }
                }
                // Saves the ExpireAt values set or cleared during the loop, which the in-loop
                // SaveChanges does not always cover.
                db.SaveChanges();
            }
        }
    }
}
