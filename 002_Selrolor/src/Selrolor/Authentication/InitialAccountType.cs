/*
 * Lists the initial account kinds; TemporaryAccount, value 0, is the only member.
 */
using Belvinia.Entities;

namespace Selrolor.Authentication
{
    public enum InitialAccountType
    {
        TemporaryAccount = 0
    }
}
