/*
 * Zenject installer for the clan detail context. It adds no bindings of its own.
 */
namespace Selrolor.Social.Clans
{
    using Zenject;    

    public class ClanDetailInstaller : MonoInstaller<ClanDetailInstaller>
    {
        public override void InstallBindings()
        {            
           
        }
    }
}
