/*
 * Declares fetching and counting State records by criteria, and creating a single State, with
 * results delivered through callbacks.
 */
using Belvinia.Entities;
using System;

namespace Belvinia.Services
{
    /// <summary>
	/// State machine service interface.
	/// </summary>
	public interface IStateMachineService
	{
		void Get(Criteria criteria, Action<State[]> callback, Action<Exception> errorCallback = null);
        /// <summary>
        /// Reports the count as an int.
        /// </summary>
        void Count(Criteria criteria, Action<int> callback, Action<Exception> errorCallback = null);
        void Create(State state, Action<State> callback, Action<Exception> errorCallback = null);
	}
}
