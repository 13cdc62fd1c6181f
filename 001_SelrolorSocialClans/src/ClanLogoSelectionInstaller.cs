/*
 * Binds the logo notifier interface to ClanLogoManager's shared Notifier instance, so every
 * injection in this context receives that same object.
 */
using Zenject;

namespace Selrolor.Social.Clans
{
    public class ClanLogoSelectionInstaller : MonoInstaller<ClanLogoSelectionInstaller>
    {
        public override void InstallBindings()
        {
            this.Container.Bind<IClanLogoNotifier>().To<ClanLogoNotifier>().FromInstance(ClanLogoManager.Notifier);
        }
    }
}
