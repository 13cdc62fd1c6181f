/*
 * Declares builders for transaction requests, generic over a Transaction subtype; they yield lists
 * of that subtype or a uint count.
 */
using Selrolor.Belvinia.Entities;

namespace Selrolor.Belvinia.Services
{
    public interface ITransactionRequestFactory<TTransaction>
        where TTransaction : Transaction
    {
        /// <summary>
        /// Criteria defaults to null, so callers may omit it.
        /// </summary>
        IRequest<System.Collections.Generic.IList<TTransaction>> PrepareGetPlayersTransactionsRequest(string profileId, Criteria criteria = null);
        IRequest<uint> PrepareCountTransactionsRequest(Criteria criteria);
        IRequest<System.Collections.Generic.IList<TTransaction>> PrepareGetTransactionsRequest(Criteria criteria);
    }
}
