/*
 * Scene installer for the advanced search screen; it binds nothing.
 */
using UnityEngine;
using Zenject;

namespace Selrolor.Social.Clans
{
    public class ClanAdvancedSearchInstaller : MonoInstaller<ClanAdvancedSearchInstaller>
    {
        public override void InstallBindings()
        {
        }
    }
}
