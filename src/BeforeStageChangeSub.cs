namespace Solvenex
{
	/// <summary>
	/// Lazy singleton that announces the StageWay being left, before the old stage is put away.
	/// </summary>
	public class BeforeStageChangeSub : Subject
	{
		private BeforeStageChangeSub() { }

		private static BeforeStageChangeSub instance;

		public static BeforeStageChangeSub getInstance()
		{
			if (instance == null)
			{
				instance = new BeforeStageChangeSub();
			}
			return instance;
		}

		public void BeforeStageChange(StageWay activeWay)
		{
			ObEvent evt = new ObEvent();
			evt.type = ObEventType.BeforeStageChange;
			evt.obj = activeWay;
			notify(evt);
		}
	}
}
