/*
 * Singleton Subject that announces a triggered passive prop: PassivePropsTrigger wraps the Props
 * in an ObEvent of type PassivePropsTrigger and passes it to notify for the observers.
 */
namespace Solvenex
{
	public class PassivePropsTriggerSub:Subject
	{
		private PassivePropsTriggerSub(){}
		private static PassivePropsTriggerSub m_instance = null;
		public static PassivePropsTriggerSub GetInstance()
		{
			if (m_instance == null) {
				m_instance = new PassivePropsTriggerSub();
			}
			return m_instance;
		}

		//---------------methods
		public void PassivePropsTrigger(Props prop)
		{
			ObEvent evt = new ObEvent ();
			evt.obj = prop;
			evt.type = ObEventType.PassivePropsTrigger;
			notify (evt);
		}
	}
}
