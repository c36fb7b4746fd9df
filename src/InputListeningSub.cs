/*
 * Broadcasts button presses and releases to Subject observers through a singleton. Each call wraps
 * the key type in a fresh ObEvent tagged ButtomPressed or ButtomReleased and passes it to notify,
 * so observers tell the two apart by the event type.
 */
namespace Solvenex
{
	public class InputListeningSub:Subject
	{
		private InputListeningSub(){}
		private static InputListeningSub m_instance = null;
		public static InputListeningSub GetInstance()
		{
			if (m_instance == null) {
				m_instance = new InputListeningSub();
			}
			return m_instance;
		}

		//---------------methods
		public void ButtomPressed(InputController.KeyType keyType)
		{
			ObEvent evt = new ObEvent ();
			evt.obj = keyType;
			evt.type = ObEventType.ButtomPressed;
			notify (evt);
		}
		public void ButtomReleased(InputController.KeyType keyType)
		{
			ObEvent evt = new ObEvent ();
			evt.obj = keyType;
			evt.type = ObEventType.ButtomReleased;
			notify (evt);
		}
	}
}
