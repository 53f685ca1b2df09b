/*
 * Callback interface that receives PlayerManagerLogs.PlayerLog entries through OnLogMassage.
 */
namespace UMP
{
    public interface ILogMessageListener
    {
        void OnLogMassage(PlayerManagerLogs.PlayerLog message);
    }
}
