/*
 * Declares builders for requests whose results are a ServerVersion and a DateTime.
 */
using System;
using Selrolor.Belvinia.Entities;

namespace Selrolor.Belvinia.Services
{
    public interface IUtilsRequestFactory
    {
        IRequest<ServerVersion> PrepareGetVersionRequest();
        IRequest<DateTime> PrepareGetServerTimeRequest();
    }
}
