/*
 * Offers static calls that read, create, update and delete relation elements; each public call
 * starts a coroutine through Coroutiner and returns at once, so outcomes arrive only through
 * callbacks. Every internal coroutine prepares a request from Registry.RelationRequestFactory,
 * yields on Send, then takes one of three paths: success with a result goes to callback, success
 * without a result goes to errorCallback as a new Exception, and a failed request goes to
 * BelviniaManager.Instance.HandleErrors together with errorCallback. Both callbacks may be null
 * and are then skipped.
 */
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Selrolor.TdF
{
    /// <summary>
    /// Holds no state.
    /// </summary>
    public static class BelviniaRelationRequests
    {
        #region Get relations
        /// <summary>
        /// Omitting criteria selects the factory overload that takes only the relation id.
        /// </summary>
        public static void GetRelationElements(string relationId, Action<List<Relation>> callback, Action<Exception> errorCallback = null, Criteria criteria = null)
        {
            Coroutiner.StartCoroutine(GetRelationElementsInternal(relationId, callback, errorCallback, criteria));
        }

        private static IEnumerator GetRelationElementsInternal(string relationId, Action<List<Relation>> callback, Action<Exception> errorCallback, Criteria criteria)
        {

            // Preparation here is not inside a try, so an exception thrown while preparing leaves
            // the coroutine rather than reaching errorCallback.
            IRequest<IList<Relation>> request = null;
            if (criteria != null)
            {
                request = Registry.RelationRequestFactory.PrepareGetRelationRequest(relationId, criteria);
            }
            else
            {
                request = Registry.RelationRequestFactory.PrepareGetRelationRequest(relationId);
            }

            yield return request.Send();

            if (request.IsSuccessful)
            {
                if (request.Result != null)
                {
                    if (callback != null)
                    {
                        // Copies the result into a List because the callback takes List<Relation>
                        // while the request yields IList.
                        callback(request.Result.ToList());
                    }
                }
                else
                {
                    // A successful request with a null result counts as an error but is not passed
                    // to HandleErrors.
                    if (errorCallback != null)
                    {
                        errorCallback(new Exception("Relation result is null"));
                    }
                }
            }
            else
            {
                BelviniaManager.Instance.HandleErrors(request.Error, errorCallback);
            }
        }
        #endregion

        #region Create relation
        /// <summary>
        /// Creates a relation with no RelationId set. Without properties the only property sent is
        /// owner_profile_id set to profileId; when properties are given, profileId is ignored, so a
        /// caller who needs the owner must put it in the dictionary.
        /// </summary>
        public static void CreateRelation(string profileId, string elementId, string relationType, Action<Relation> callback, Action<Exception> errorCallback = null, Dictionary<string, object> properties = null)
        {
            if (properties == null)
            {
                properties = new Dictionary<string, object>() { { "owner_profile_id", profileId } };
            }

            Coroutiner.StartCoroutine(CreateRelationElementInternal(new RelationCreation() { ElementId = elementId, RelationType = relationType, Properties = properties }, callback, errorCallback));
        }

        /// <summary>
        /// Same as CreateRelation but sets RelationId, so the element is added to an existing
        /// relation; the same property default applies.
        /// </summary>
        public static void AddRelationElement(string relationId, string profileId, string elementId, string relationType, Action<Relation> callback, Action<Exception> errorCallback = null, Dictionary<string, object> properties = null)
        {
            if (properties == null)
            {
                properties = new Dictionary<string, object>() { { "owner_profile_id", profileId } };
            }

            Coroutiner.StartCoroutine(CreateRelationElementInternal(new RelationCreation() { RelationId = relationId, ElementId = elementId, RelationType = relationType, Properties = properties }, callback, errorCallback));
        }

        /// <summary>
        /// Shared by both create calls.
        /// </summary>
        private static IEnumerator CreateRelationElementInternal(RelationCreation relationElement, Action<Relation> callback, Action<Exception> errorCallback)
        {
            IRequest<Relation> request = null;
            try
            {
                request = Registry.RelationRequestFactory.PrepareCreateRelationRequest(relationElement);
            }
            catch (Exception e)
            {
                // A preparation failure reaches errorCallback directly, and HandleErrors is then
                // called without it, so the callback is not handed the error a second time through
                // the manager.
                if (errorCallback != null)
                {
                    errorCallback(e);
                }

                BelviniaManager.Instance.HandleErrors(e);
            }

            // Request is null only when preparation threw; nothing is sent in that case.
            if (request != null)
            {
                yield return request.Send();

                if (request.IsSuccessful)
                {
                    if (request.Result != null)
                    {
                        if (callback != null)
                        {
                            callback(request.Result);
                        }
                    }
                    else
                    {
                        if (errorCallback != null)
                        {
                            errorCallback(new Exception("Relation creation result is null"));
                        }
                    }
                }
                else
                {
                    BelviniaManager.Instance.HandleErrors(request.Error, errorCallback);
                }
            }
        }
        #endregion

        #region Update relation element
        /// <summary>
        /// Wraps only the properties in a RelationUpdate; relation and element ids travel
        /// separately to the factory.
        /// </summary>
        public static void UpdateRelationElement(string relationId, string elementId, Dictionary<string, object> properties, Action<bool> callback, Action<Exception> errorCallback = null)
        {
            RelationUpdate relationElement = new RelationUpdate() { Properties = properties };
            Coroutiner.StartCoroutine(UpdateRelationElementInternal(relationId, elementId, relationElement, callback, errorCallback));
        }

        private static IEnumerator UpdateRelationElementInternal(string relationId, string elementId, RelationUpdate relationUpdate, Action<bool> callback, Action<Exception> errorCallback)
        {
            IRequest<bool?> request = null;
            try
            {
                request = Registry.RelationRequestFactory.PrepareUpdateRelationElementRequest(relationId, elementId, relationUpdate);
            }
            catch (Exception e)
            {
                if (errorCallback != null)
                {
                    errorCallback(e);
                }

                BelviniaManager.Instance.HandleErrors(e);
            }

            if (request != null)
            {
                yield return request.Send();

                if (request.IsSuccessful)
                {
                    // The request returns a nullable bool: a missing value is treated as an error,
                    // while a value, true or false, goes to callback unchanged.
                    if (request.Result.HasValue)
                    {
                        if (callback != null)
                        {
                            callback(request.Result.Value);
                        }
                    }
                    else
                    {
                        if (errorCallback != null)
                        {
                            errorCallback(new Exception("Relation update result is null"));
                        }
                    }
                }
                else
                {
                    BelviniaManager.Instance.HandleErrors(request.Error, errorCallback);
                }
            }
        }
        #endregion

        #region Remove relation element
        /// <summary>
        /// Deletes one element of a relation, with the same callback rules as updating.
        /// </summary>
        public static void DeleteRelationElement(string relationId, string elementId, Action<bool> callback, Action<Exception> errorCallback = null)
        {
            Coroutiner.StartCoroutine(DeleteRelationElementInternal(relationId, elementId, callback, errorCallback));
        }

        private static IEnumerator DeleteRelationElementInternal(string relationId, string elementId, Action<bool> callback, Action<Exception> errorCallback)
        {
            IRequest<bool?> request = null;
            try
            {
                request = Registry.RelationRequestFactory.PrepareDeleteRelationElementRequest(relationId, elementId);
            }
            catch (Exception e)
            {
                if (errorCallback != null)
                {
                    errorCallback(e);
                }

                BelviniaManager.Instance.HandleErrors(e);
            }

            if (request != null)
            {
                yield return request.Send();

                if (request.IsSuccessful)
                {
                    // As with updating, callback can receive false; only a missing value is routed
                    // to errorCallback.
                    if (request.Result.HasValue)
                    {
                        if (callback != null)
                        {
                            callback(request.Result.Value);
                        }
                    }
                    else
                    {
                        if (errorCallback != null)
                        {
                            errorCallback(new Exception("Relation removal result is null"));
                        }
                    }
                }
                else
                {
                    BelviniaManager.Instance.HandleErrors(request.Error, errorCallback);
                }
            }
        }
        #endregion
    }
}
