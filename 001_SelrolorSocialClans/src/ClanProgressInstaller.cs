/*
 * Zenject installer for the clan progress context; it adds no bindings of its own.
 */
namespace Selrolor.Social.Clans
{
    using Zenject;


    public class ClanProgressInstaller : MonoInstaller<ClanProgressInstaller>
    {
        #region Attributes
        #endregion

        #region Methods
        public override void InstallBindings()
        {
        }
        #endregion
    }
}
