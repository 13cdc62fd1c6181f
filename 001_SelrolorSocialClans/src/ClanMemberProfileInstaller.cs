/*
 * Binds the services the member profile panel injects: single instances of the clan info, logo and
 * member info getters, plus the popup and localization components assigned in the inspector.
 */
using Selrolor.UI;
using Zenject;

namespace Selrolor.Social.Clans
{
    public class ClanMemberProfileInstaller : MonoInstaller<ClanMemberProfileInstaller>
    {

        #region Attributes
        [UnityEngine.SerializeField] PopupFadingAnimation popup;
        [UnityEngine.SerializeField] LocalizationServiceMock localizationServiceMock;

        #endregion

        #region Methods
        public override void InstallBindings()
        {
            // AsSingle gives each interface one shared instance within this container.
            this.Container.Bind<IClanInfoGetter>().To<ClanInfoGetterBelvinia>().AsSingle();
            this.Container.Bind<IClanLogoGetter>().To<ClanLogosFromBelvinia>().AsSingle();
            this.Container.Bind<IClanMemberInfoGetter>().To<ClanMemberInfoFromBelvinia>().AsSingle();
            this.Container.BindInstance<IPopup>(popup);
            this.Container.BindInstance<ILocalizationService>(localizationServiceMock);
        }
        #endregion
    }


}
