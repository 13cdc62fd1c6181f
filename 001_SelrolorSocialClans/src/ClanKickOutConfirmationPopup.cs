using TMPro;
using UnityEngine;

namespace Selrolor.Social.Clans
{
    // Asks the clan's owner to confirm kicking out a member; its buttons are the detail view's.
    public class ClanKickOutConfirmationPopup : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI memberName = null;

        public void Setup(ClanMemberInfo _member)
        {
            memberName.text = _member.MemberName;
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
