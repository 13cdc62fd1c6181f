using System;
using System.Collections.Generic;
using Belvinia.Entities;
using Belvinia.Request;

namespace Belvinia.Services
{
	/// <summary>
	/// Service interface.
	/// </summary>
    public interface IService : ICommunicationModule
    {
        /// <summary>
        /// Factory this service creates its requests with. It is settable, so it can be replaced
        /// after the service is constructed.
        /// </summary>
        IRequestFactory RequestFactory { get; set; }

        /// <summary>
        /// Performs GET request.
        /// </summary>
        /// <param name="criteria">Criteria.</param>
        /// <param name="callback">Callback method.</param>
        /// <param name="errorCallback">Error callback method.</param>
        /// <param name="isSessionRequired">If set to <c>true</c> session will be attached to the request.</param>
        void Get(Criteria criteria, Action<string> callback, Action<Exception> errorCallback = null, bool isSessionRequired = true, IEnumerable<string> customQSParameters = null);

        /// <summary>
        /// Performs GET request.
        /// </summary>
        /// <param name="uri">URI.</param>
        /// <param name="callback">Callback method.</param>
        /// <param name="errorCallback">Error callback method.</param>
        /// <param name="isFullURL">Is the provided URI full or relative to base URI.</param>
        void Get(string uri, Action<string> callback, Action<Exception> errorCallback = null, bool isFullURL = false);
        /// <summary>
        /// GET overload whose callback also receives the response headers alongside the body
        /// string. A two-parameter lambda binds here, while a one-parameter lambda binds to the
        /// string-only overload above. When isFullURL is false the uri is taken as relative to the
        /// base URI, as for that overload.
        /// </summary>
        void Get(string uri, Action<string, HeaderCollection> callback, Action<Exception> errorCallback = null, bool isFullURL = false);

        /// <summary>
        /// Performs COUNT request.
        /// </summary>
        /// <param name="criteria">Criteria.</param>
        /// <param name="callback">Callback method.</param>
        /// <param name="errorCallback">Error callback method.</param>
        /// <param name="isSessionRequired">If set to <c>true</c> session will be attached to the request.</param>
        void Count(Criteria criteria, Action<uint> callback, Action<Exception> errorCallback = null, bool isSessionRequired = true, IEnumerable<string> customQSParameters = null);

        /// <summary>
        /// Performs POST request.
        /// </summary>
        /// <param name="entity">Entity.</param>
        /// <param name="callback">Callback method.</param>
        /// <param name="errorCallback">Error callback method.</param>
        /// <param name="isSessionRequired">If set to <c>true</c> session will be attached to the request.</param>
        void Create(DictionaryBasedEntity entity, Action<string> callback = null, Action<Exception> errorCallback = null, bool isSessionRequired = true, string actionParameter = null, bool arrayReceived = false);

        /// <summary>
        /// Performs DELETE request.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="callback">Callback method.</param>
        /// <param name="errorCallback">Error callback method.</param>
        /// <param name="additionalQueryParameters">These paramters are added to query for provider relation</param>
        void Delete(string id, Action callback = null, Action<Exception> errorCallback = null, Dictionary<string, object> additionalQueryParameters = null);

        /// <summary>
        /// Performs PUT request.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="updateCriteria">Update criteria.</param>
        /// <param name="errorCallback">Error callback method.</param>
        /// <param name="domainParameter">Domain parameter rq_domain. Cant be null, must contain anything as value</param>
        /// <param name="successCallback">Callback executed when update finishes with success</param>
        void Update(string id, DictionaryBasedEntity updateCriteria, Action<Exception> errorCallback = null, string domainParameter = null, Action successCallback = null);

        /// <summary>
        /// Gets the last used (not event null) impression of entity argument for Create method
        /// </summary>
        /// <value>The last create call entity argument.</value>
        DictionaryBasedEntity LastCreateCallEntityArgument { get; }

        /// <summary>
        /// Gets the last used (not event null) impression of entity argument for Update method
        /// </summary>
        /// <value>The last update call entity argument.</value>
        DictionaryBasedEntity LastUpdateCallEntityArgument { get; }

        /// <summary>
        /// Gets the current application's id.
        /// </summary>
        /// <returns>The current application's id.</returns>
        string GetCurrentApplicationId();

        /// <summary>
        /// Performs custom request.
        /// </summary>
        /// <param name="uri">Uri.</param>
        /// <param name="method">HTTP method.</param>
        /// <param name="callback">Callback method.</param>
        /// <param name="errorCallback">Error callback method.</param>
        /// <param name="customHeaders">Custom headers.</param>
        /// <param name="body">Body.</param>
        /// <param name="isFullURL">Is the provided URI full or relative to base URI.</param>
        /// <param name="includeStandardHeaders">Should headers with tenant, app, session and content type be included in the request.</param>
        IRequest PerformRequest(string uri, BestHTTP.HTTPMethods method = BestHTTP.HTTPMethods.Get, Action<IRequest, IResponse> callback = null, HeaderCollection customHeaders = null, string body = null, bool isFullURL = false, bool includeStandardHeaders = true);
    }
}
