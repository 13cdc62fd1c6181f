/*
 * Declares factory methods that return Session-typed requests, built either from login data or
 * from a session id.
 */
using Selrolor.Belvinia.Entities;

namespace Selrolor.Belvinia.Services
{
    public interface ISessionRequestFactory
    {
        IRequest<Session> PrepareCreateSessionRequest(LoginData loginData);
        IRequest<Session> PrepareGetSessionRequest(string id);
        IRequest<Session> PrepareProbeSessionRequest(string id);
    }
}
