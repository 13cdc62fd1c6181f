/*
 * A MonoBehaviour component with no members of its own.
 */
using UnityEngine;
using Selrolor.UI;

namespace Selrolor.Social.Clans
{
    public class ClanCreationRequirementsBelvinia : MonoBehaviour
    {
    }
}
