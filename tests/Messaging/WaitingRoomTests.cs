/*
 * Follows a visitor's waiting-room chat through ChatManager. A request creates a chat, messages
 * are recorded and turned into a transfer transcript, and staff handle and then end the chat.
 * ExpireEmptyChats first gives chats without a subscriber a deadline, then ends those past it.
 * Staff lists are looked up by the subdomain "m" + id, and the removal is checked on the staff
 * WebSync channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FM.WebSync.Server;
using Lorviren.Cloud.Models.WaitingRoom;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lorviren.Tests.Messaging
{
    public class WaitingRoomTests
    {
        [Fact]
        public void VisitorsChatIsHandledTransferredEndedAndExpiredWhenLeftEmpty()
        {
            var id = Given.Id();
            var staff = Given.Users(id, "Nurse")[0];
            Given.SignIn(staff);
            var sub = "m" + id;
            // The visitor Guid is bound to the request, so IsUsersChat can confirm the chat is
            // theirs; the later requests pass null.
            var visitor = Guid.NewGuid();

            var request = ChatManager.ProcessChatRequest(new ChatRequest { FirstName = "Val", LastName = "Visitor", CompanyId = staff.CompanyId, Question = "Rash?" }, visitor);
            var chatId = request.ChatId;
            Assert.True(request.Id > 0 && chatId != Guid.Empty && ChatManager.IsUsersChat(chatId, visitor));
            Assert.Equal(new[] { request.Id }, ChatManager.GetUnhandledChatRequests(sub).Select(r => r.Id));
            Assert.Empty(ChatManager.GetActiveChats(sub));

            // Visitor text is HTML-encoded and CRLF becomes a br tag; a null user id records the
            // message as the visitor's, named from FirstName and LastName.
            Assert.Equal("a &lt; b<br />c", ChatManager.RecordChatMessage(chatId, "a < b\r\nc", null).Text);
            // The pause keeps the two messages more than a second apart, so their stamps fall in a
            // fixed order.
            Thread.Sleep(1100);
            ChatManager.RecordChatMessage(chatId, "Hello Val", staff.Id);
            // The transfer messages open with the requester's name, then the notes passed in, then
            // the transcript between marker lines.
            Assert.Equal(new[] { "Chat transferred from Val Visitor.", "note", "Chat transcript:", "Val Visitor: a &lt; b<br />c", "Nurse: Hello Val", "End of chat transcript." },
                ChatManager.GetChatTransferMessages(request.Id, new List<string> { "note" }));

            Assert.True(ChatManager.HandleChatRequest(chatId).IsHandled);
            // An unknown chat id yields null rather than throwing.
            Assert.Null(ChatManager.HandleChatRequest(Guid.NewGuid()));
            Assert.Empty(ChatManager.GetUnhandledChatRequests(sub));
            Assert.Equal(new[] { request.Id }, ChatManager.GetActiveChats(sub).Select(r => r.Id));
            ChatManager.EndChat(chatId);
            Assert.Empty(ChatManager.GetActiveChats(sub));

            // A chat nobody is subscribed to gets a deadline of 1.25 server timeouts, then is ended and removed from
            // the staff screens; one with a subscriber keeps no deadline.
            var left = ChatManager.ProcessChatRequest(new ChatRequest { Name = "Left", CompanyId = staff.CompanyId }, null);
            // Kept starts with an ExpireAt of now, yet after ExpireEmptyChats it has none, because
            // its channel has a subscriber.
            var kept = ChatManager.ProcessChatRequest(new ChatRequest { Name = "Kept", CompanyId = staff.CompanyId, ExpireAt = DateTime.UtcNow }, null);
            var keptClient = WebSyncServer.Connect();
            WebSyncServer.Subscribe(keptClient, kept.Channel);
            var screen = WebSyncServer.Connect();
            WebSyncServer.Subscribe(screen, "/" + sub + "/waitingroom/chatRequests");
            ChatManager.ExpireEmptyChats();
            var deadline = ChatManager.GetChatRequest(left.Id).ExpireAt.Value;
            // The window allows for time spent between setting the deadline and reading it.
            Assert.InRange((deadline - DateTime.UtcNow).TotalSeconds, 70, 76);
            Assert.Null(ChatManager.GetChatRequest(kept.Id).ExpireAt);
            using (var db = new LorvirenDb())
            {
                // The deadline is moved into the past in the database, so the next run ends the
                // chat without waiting.
                db.ChatRequests.Find(left.Id).ExpireAt = DateTime.UtcNow.AddSeconds(-1);
                db.SaveChanges();
            }
            ChatManager.ExpireEmptyChats();
            Assert.True(ChatManager.GetChatRequest(left.Id).Chat.IsEnded);
            Assert.Equal(new[] { "Kept" }, ChatManager.GetUnhandledChatRequests(sub).Select(r => r.DisplayName));
            // The staff screen receives exactly one message, of type remove, with the ended
            // request's id.
            var removed = JObject.Parse(Assert.Single(screen.Received).DataJson);
            Assert.Equal("remove " + left.Id, removed["type"] + " " + removed["data"]["Id"]);
            WebSyncServer.Disconnect(keptClient);
            WebSyncServer.Disconnect(screen);
        }
    }
}
