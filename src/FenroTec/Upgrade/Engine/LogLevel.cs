/*
 * Severity levels passed to the log writer, numbered from 1 (errors) to 4.
 */
namespace FenroTec.Upgrade.Engine
{
    public enum LogLevel
    {
        LevelError = 1,
        LevelWaring = 2,
        LevelDebug = 3,
        LevelInfo = 4,
    }
}
