/*
 * Holds user-facing message strings for unconfigured settings and a missing network connection.
 */
namespace EIOBoardMobile
{
    public static class Messages
    {
        public const string MsgSettinsNotConfigured = "Application settings are not configured yet.";
        public const string MsgNotConnected = "Your device is currently not connected to a network, check your connection and try again.";
    }
}
