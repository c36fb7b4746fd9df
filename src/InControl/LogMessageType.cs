/*
 * Severity levels for log messages: info, warning, error.
 */
namespace InControl
{
	public enum LogMessageType
	{
		Info,
		Warning,
		Error
	}
}
