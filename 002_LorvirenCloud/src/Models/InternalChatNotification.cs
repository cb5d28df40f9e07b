using System.ComponentModel.DataAnnotations.Schema;
using Lorviren.Cloud.Enums;

namespace Lorviren.Cloud.Models
{
    /// <summary>
    /// Abstract base for user notifications about internal chats. It can reference the chat and a
    /// related file, message or video event; each reference is optional and may be left null.
    /// </summary>
    public abstract class InternalChatNotification : UserNotification
    {
        public InternalChat InternalChat { get; set; }

        public InternalChatFile InternalChatFile { get; set; }

        public InternalChatMessage InternalChatMessage { get; set; }

        public InternalChatVideo InternalChatVideo { get; set; }
    }
}
