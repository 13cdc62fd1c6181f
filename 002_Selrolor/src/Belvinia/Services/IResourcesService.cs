using System;
using Belvinia.Entities;

namespace Belvinia.Services
{
	/// <summary>
	/// Resources service interface.
	/// </summary>
	public interface IResourcesService : IService
	{
		/// <summary>
		/// Gets or sets ISessionsService method used at Close and Open methods of Resources.
		/// </summary>
		/// <value>ISessionsService method.</value>
		ISessionsService SessionsService { get; set; }

		/// <summary>
		/// Gets the resource.
		/// </summary>
		/// <param name="criteria">Criteria.</param>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="version">Resource version. If set to <c>null</c>, latest version will be returned.</param>
		/// <param name="includeSubclasses">If set to <c>true</c> resources of subtypes will be included.</param>
		/// <param name="strict">If set to <c>true</code> filter criteria is strict - included are only those resources that meet specified criteria. Only makes sense when version isn't specified.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Get<TResource>(Criteria criteria, Action<TResource[]> callback, Action<Exception> errorCallback = null, bool includeSubclasses = false, int? version = null, bool strict = false) where TResource : Resource, new();

		/// <summary>
		/// Gets a single resource.
		/// </summary>
		/// <param name="criteria">Criteria.</param>
		/// <param name="callback">Callback method that will be called with the resource as argument.</param>
		/// <param name="version">Resource version. If set to <c>null</c>, latest version will be returned.</param>
		/// <param name="strict">If set to <c>true</code> filter criteria is strict - included are only those resources that meet specified criteria. Only makes sense when version isn't specified.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetSingle<TResource>(Criteria criteria, Action<TResource> callback, Action<Exception> errorCallback = null, int? version = null, bool strict = false) where TResource : Resource, new();

		/// <summary>
		/// Gets the resource.
		/// </summary>
		/// <param name="label">Resource's label</param>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="version">Resource version. If set to <c>null</c>, latest version will be returned.</param>
		/// <param name="strict">If set to <c>true</code> filter criteria is strict - included are only those resources that meet specified criteria. Only makes sense when version isn't specified.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetByLabel<TResource>(string label, Action<TResource[]> callback, Action<Exception> errorCallback = null, int? version = null, bool strict = false) where TResource : Resource, new();

		/// <summary>
		/// Gets the resource with special criteria.
		/// </summary>
		/// <param name="label">Resource's label</param>
		/// <param name="applicationId">Resource's application label</param>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="version">Resource version. If set to <c>null</c>, latest version will be returned.</param>
		/// <param name="strict">If set to <c>true</code> filter criteria is strict - included are only those resources that meet specified criteria. Only makes sense when version isn't specified.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetByLabel<TResource>(string label, string applicationId, Action<TResource[]> callback, Action<Exception> errorCallback = null, int? version = null, bool strict = false) where TResource : Resource, new();

		/// <summary>
		/// Gets a single resource.
		/// </summary>
		/// <param name="label">Resource's label</param>
		/// <param name="callback">Callback method that will be called with the resource as argument.</param>
		/// <param name="version">Resource version. If set to <c>null</c>, latest version will be returned.</param>
		/// <param name="strict">If set to <c>true</code> filter criteria is strict - included are only those resources that meet specified criteria. Only makes sense when version isn't specified.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetSingleByLabel<TResource>(string label, Action<TResource> callback, Action<Exception> errorCallback = null, int? version = null, bool strict = false) where TResource : Resource, new();

		/// <summary>
		/// Gets resource's versions.
		/// </summary>
		/// <param name="label">Resource's label</param>
		/// <param name="callback">Callback method that will be called with resource versions as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetVersions(string label, Action<double[]> callback, Action<Exception> errorCallback);
    }
}
