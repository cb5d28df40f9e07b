/*
 * Bundles a Chat and a ChatMessage into one notification payload.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Lorviren.Cloud.Enums;

namespace Lorviren.Cloud.Models
{
    public class ChatNotification
    {
        public Chat InternalChat { get; set; }

        public ChatMessage InternalChatMessage { get; set; }
    }
}
