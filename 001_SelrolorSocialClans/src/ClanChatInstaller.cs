/*
 * Installer for the clan chat scene; it binds nothing.
 */
using Zenject;

namespace Selrolor.Social.Clans
{
    public class ClanChatInstaller : MonoInstaller<ClanListInstaller>
    {
        public override void InstallBindings()
        {
        }
    }
}
