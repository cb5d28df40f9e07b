namespace Lorviren.Cloud.Models
{
    /// <summary>
    /// Audio and video mute commands as strings. These are static fields rather than constants, so
    /// any assignment changes them for every reader.
    /// </summary>
    public class VideoChat
    {
        public static string MuteAudio = "MUTEAUDIO";
        public static string UnmuteAudio = "UNMUTEAUDIO";
        
        public static string MuteVideo = "MUTEVIDEO";
        public static string UnmuteVideo = "UNMUTEVIDEO";
    }
}
