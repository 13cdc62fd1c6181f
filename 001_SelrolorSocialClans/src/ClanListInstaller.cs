/*
 * Zenject installer for the clan list context; it adds no bindings.
 */
namespace Selrolor.Social.Clans
{
    using Zenject;


    public class ClanListInstaller : MonoInstaller<ClanListInstaller>
    {
        public override void InstallBindings()
        {
        }
    }
}
