/*
 * Singleton Subject that announces a stage change, passing the active StageWay to observers inside
 * an ObEvent of type StageChanged.
 */
namespace Solvenex
{
	public class StageChangedSub:Subject
	{
		private StageChangedSub(){}
		private static StageChangedSub instance;
		public static StageChangedSub getSingleton()
		{
			if (instance == null) {
				instance = new StageChangedSub ();
			}
			return instance;
		}

		public void StageChanged(StageWay activeWay)
		{
			ObEvent evt = new ObEvent ();
			evt.type = ObEventType.StageChanged;
			evt.obj = activeWay;
			notify (evt);
		}
	}
}
