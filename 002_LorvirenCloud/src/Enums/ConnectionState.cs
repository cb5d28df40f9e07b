namespace Lorviren.Cloud.Enums
{
	public enum ConnectionState
	{
      /// <summary>
      /// Disconnected from the cloud
      /// </summary>
      Disconnected,
      /// <summary>
      /// Values follow Disconnected from 0 upward in this order.
      /// </summary>
      Connecting,
      Connected,
      Disconnecting,
      Reconnecting,
      Failed,
	};
}
