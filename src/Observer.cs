namespace Solvenex
{
	/// <summary>
	/// Listener of a Subject; it is told each event the subject sends.
	/// </summary>
	public interface Observer
	{
		void onNotify(ObEvent obEvent);
	}
}
