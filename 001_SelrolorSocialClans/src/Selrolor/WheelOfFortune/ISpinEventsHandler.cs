namespace Selrolor.WheelOfFortune
{
	public interface ISpinEventsHandler
	{
		void OnSpinStarted();
		void OnSpinFailure();
		void OnSpinFinished();
	}
}
