/*
 * Single-method log sink; LogType here resolves to this namespace's enum, not Unity's.
 */
namespace RenbeVik.GMConsole
{
    public interface ILogProvider
    {
        void Log(LogType type, object sender, string group, string message, string meta, string callStack);
    }
}
