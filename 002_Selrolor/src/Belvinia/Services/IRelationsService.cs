using System;
using Belvinia.Entities;
using System.Collections.Generic;

namespace Belvinia.Services
{
	/// <summary>
	/// Relations service interface.
	/// </summary>
	public interface IRelationsService : IService
	{
		/// <summary>
		/// Gets RelationElements from passed relation.
		/// </summary>
		/// <param name="relation_id">Relation's id.</param>
		/// <param name="callback">Callback method that will be called with array of elements as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Get<TRelationElement>(string relation_id, Action<TRelationElement[]> callback, Action<Exception> errorCallback = null) where TRelationElement : RelationElement, new();

		/// <summary>
		/// Creates an new relation element.
		/// </summary>
		/// <param name="element">Element.</param>
		/// <param name="callback">Callback method with created element as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Create<TRelationElement>(TRelationElement element, Action<TRelationElement> callback = null, Action<Exception> errorCallback = null) where TRelationElement : RelationElement, new();

		/// <summary>
		/// Creates multiple relation elements.
		/// </summary>
		/// <param name="elements">Elements.</param>
		/// <param name="callback">Callback method with created elements as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void CreateMultiple<TRelationElement>(IEnumerable<TRelationElement> elements, Action<TRelationElement[]> callback = null, Action<Exception> errorCallback = null) where TRelationElement : RelationElement, new();

		/// <summary>
		/// Deletes the element from relation.
		/// </summary>
		void DeleteElement(string relation_id, string element_id, Action callback = null, Action<Exception> errorCallback = null);

		/// <summary>
		/// Deletes the relation element.
		/// </summary>
		/// <param name="relation_id">Relation_id.</param>
		void DeleteRelation(string relation_id, Action callback = null, Action<Exception> errorCallback = null);

		/// <summary>
		/// Updates the element from relation.
		/// </summary>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Update<TRelationElement>(string relation_id, string element_id,int?ord, TRelationElement update, Action<Exception> errorCallback, Action callback) where TRelationElement : RelationElement, new();

    }
}
