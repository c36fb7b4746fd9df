/*
 * Singleton Subject for money pickups: PickUpMoney wraps a MoneyPickInfo, holding the amount and
 * the picking transform, in a PickUpMoney-typed ObEvent and passes it to notify.
 */
namespace Solvenex
{
	public class PickUpMoneySub:Subject
	{
		private PickUpMoneySub(){}

		private static PickUpMoneySub m_instance = null;

		public static PickUpMoneySub GetInstance()
		{
			if (m_instance == null) {
				m_instance = new PickUpMoneySub ();
			}
			return m_instance;
		}
			
		//---------------methods
		public void PickUpMoney(MoneyPickInfo info)
		{
			ObEvent evt = new ObEvent ();
			evt.obj = info;
			evt.type = ObEventType.PickUpMoney;
			notify (evt);
		}
	}

	//---------------
	//-------------Parameters

	public class MoneyPickInfo
	{
		public int num;
		public UnityEngine.Transform picker;
	}
}
