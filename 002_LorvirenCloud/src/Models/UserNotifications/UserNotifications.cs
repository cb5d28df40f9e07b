/*
 * Image command names, plus a packet struct carrying a command string, image id, data and owner
 * id.
 */
namespace Lorviren.Cloud.Models.UserNotifications
{
  public enum ImageCommands
  {
    SHARE,
    UNSHARE,
    ZOOM,
    PAN,
    DRAW,
    CLEAR,
    NewPic,
    FlushImg
  }

  public struct ImagePacket {
    public string Command;
    public string ImgId;
    public string Data;
    public int OwnerId;
  };
}
