/*
 * Holds one process-wide mutable string, empty at start, that any code may read or replace.
 */
namespace DAEIOBoardMobile
{
    public static class GlobalSyncText
    {
        public static string SyncInTable = "";
    }
}
