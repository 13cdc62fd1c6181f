using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.Social.Clans
{
    // A tab that can be used or not.
    public class TabActivator : MonoBehaviour
    {
        [SerializeField]
        Button tabButton = null;

        public void SetActivenes(bool _active)
        {
            tabButton.interactable = _active;
        }
    }
}
