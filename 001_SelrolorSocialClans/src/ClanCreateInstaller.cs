/*
 * Binds the clan creation screen's services: the logo notifier to the shared
 * ClanLogoManager.Notifier instance, the create service as a single ClanCreationBelvinia, and the
 * serialized UpdateCurrencyUI as IUpdateCurrencyUI.
 */
using UnityEngine;
using Zenject;

namespace Selrolor.Social.Clans
{
    public class ClanCreateInstaller : MonoInstaller<ClanCreateInstaller>
    {
        [SerializeField] private UpdateCurrencyUI currencyUI = new UpdateCurrencyUI();

        public override void InstallBindings()
        {
            Container.Bind<IClanLogoNotifier>().To<ClanLogoNotifier>().FromInstance(ClanLogoManager.Notifier);
            Container.Bind<IClanCreateService>().To<ClanCreationBelvinia>().AsSingle();
            
            Container.BindInstance<IUpdateCurrencyUI>(currencyUI);
        }
    }
}
