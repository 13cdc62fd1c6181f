using Belvinia.Entities;
using System;

namespace Belvinia.Services
{
    /// <summary>
	/// State machine service interface.
	/// </summary>
	public interface IStateMachineService
	{
		void Get(Criteria c, Action<State[]> callback, Action<Exception> errorCallback = null);
        void Count(Criteria c, Action<int> callback, Action<Exception> errorCallback = null);
        void Create(State s, Action<State> callback, Action<Exception> errorCallback = null);
	}
}
