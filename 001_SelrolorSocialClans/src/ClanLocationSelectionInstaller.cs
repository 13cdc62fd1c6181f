/*
 * Zenject installer for the location selection context; it binds nothing of its own.
 */
using Zenject;

namespace Selrolor.Social.Clans
{
    public class ClanLocationSelectionInstaller : MonoInstaller<ClanLocationSelectionInstaller>
    {
        #region Methods
        public override void InstallBindings()
        {
		}
		#endregion
	}
}
