/*
 * Wraps the game's remote requests as Unity coroutines: paged loading of static item resources,
 * starting, finishing, listing and speeding up item upgrades, and reading settings. Each coroutine
 * builds a request through a Registry factory, yields on its Send, then passes either the result
 * to onSuccess or the error to onFail. The paged load keeps its page offset and gathered items in
 * instance fields across recursive calls, so two loads running on the same instance at once would
 * mix their pages.
 */
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BelviniaTrainingRequests
{
    #region Variables ---------------------------------------------

    /// <summary>
    /// Offset of the next page to request, advanced by each full page and reset to 0 by the
    /// outermost call when it ends.
    /// </summary>
    private uint currentOffset;
    /// <summary>
    /// Items gathered from every page of the current load, handed out as a copy and cleared by the
    /// outermost call.
    /// </summary>
    private List<Item> resourcesTempList;

    #endregion
    #region Constructors ---------------------------------------------

    public BelviniaTrainingRequests() {
        this.currentOffset = 0;
        this.resourcesTempList = new List<Item>();
    }

    #endregion
    #region Loading of static data ---------------------------------------------

    /// <summary>
    /// Requests items whose label matches dataType, 100 at a time, and recurses while pages come
    /// back full; nested calls pass clearTemp false so only the outermost call resets the shared
    /// state. Example with 230 items: pages of 100 and 100 move the offset to 200, a page of 30
    /// ends the recursion and onSuccess gets all 230. With exactly 200 items a third request
    /// returns 0 items and then onSuccess runs.
    /// </summary>
    public IEnumerator LoadStaticDataCoroutine(string dataType, Action<IList<Item>> onSuccess, Action<Exception> onFail, bool clearTemp = true) {
        Criteria staticDataCriteria = new Criteria();
        staticDataCriteria.SetFieldSearch(ResourceFields.Label, dataType);
        staticDataCriteria.Offset = this.currentOffset;
        staticDataCriteria.Limit = 100;

        IRequest<IList<Item>> resourcesRequest = Registry.ItemResourceRequestFactory.PrepareGetResourcesRequest(staticDataCriteria);
        yield return resourcesRequest.Send();
        if (resourcesRequest.IsSuccessful) {
            for (int i = 0; i < resourcesRequest.Result.Count; i++) {
                resourcesTempList.Add(resourcesRequest.Result[i]);
            }

            // A full page means more items may remain, so the next page is fetched from the
            // advanced offset.
            if (resourcesRequest.Result.Count >= 100) {
                this.currentOffset += (uint)resourcesRequest.Result.Count;
                // Yielding the nested coroutine makes Unity run it to completion before this call
                // resumes and reaches its own reset.
                yield return LoadStaticDataCoroutine(dataType, onSuccess, onFail, false);
            } else {
                if (onSuccess != null) {
                    // A copy is handed out because the shared list is cleared right after this
                    // callback returns.
                    onSuccess(new List<Item>(resourcesTempList));
                }
            }
        } else {
            onFail(resourcesRequest.Error);
        }

        // Runs after success and after failure, so the next load starts at offset 0 with an empty
        // list.
        if (clearTemp) {
            this.currentOffset = 0;
            this.resourcesTempList.Clear();
        }
    }

    #endregion
    #region Members training ---------------------------------------------

    /// <summary>
    /// Orders an upgrade of targetItem for the current player profile at the first entry of its
    /// upgrade prices, with a fresh idempotency id for each call. If preparing the request throws,
    /// the exception goes to onFail when set and to the manager's error handler, and nothing is
    /// sent.
    /// </summary>
    public IEnumerator StartTrainingCoroutine(Item targetItem, Action<ItemUpgrade> onSuccess, Action<Exception> onFail) {
        UpgradeOrder order = new UpgradeOrder();
        order.ProfileId = Singleton<TdF.Player.PlayerProfile>.Instance.GetProfile().Id;
        order.ItemLabel = targetItem.Label;
        order.UpgradePrice = targetItem.Content.UpgradePrices[0];

        IRequest<ItemUpgrade> request = null;

        try {
            request = Registry.ItemUpgradeRequestFactory.PrepareStartUpgradeRequest(order, Helpers.GenerateIdempotencyId());
        } catch (Exception e) {

            if (onFail != null) {

                onFail(e);
            }

            BelviniaManager.Instance.HandleErrors(e);
        }

        // Request stays null when preparation threw, and the coroutine ends without sending.
        if (request != null) {
            yield return request.Send();

            if (request.IsSuccessful) {
                onSuccess(request.Result);
            } else {
                onFail(request.Error);
            }
        }
    }

    /// <summary>
    /// Same flow as starting, keyed only by the upgrade's id.
    /// </summary>
    public IEnumerator FinishTrainingCoroutine(ItemUpgrade upgradedItem, Action<ItemUpgradeTransaction> onSuccess, Action<Exception> onFail) {
        IRequest<ItemUpgradeTransaction> request = null;

        try {
            request = Registry.ItemUpgradeRequestFactory.PrepareFinishUpgradeRequest(upgradedItem.Id);
        } catch (Exception e) {

            if (onFail != null) {

                onFail(e);
            }

            BelviniaManager.Instance.HandleErrors(e);
        }

        if (request != null) {
            yield return request.Send();

            if (request.IsSuccessful) {
                onSuccess(request.Result);
            } else {
                onFail(request.Error);
            }
        }
    }

    public IEnumerator GetRunningTrainingsCoroutine(Action<IList<ItemUpgrade>> onSuccess, Action<Exception> onFail) {
        Criteria runningTrainingsCriteria = new Criteria();
        // Limits the ongoing upgrades to those of the current player profile.
        runningTrainingsCriteria.SetFieldFilter(ItemUpgradeFields.ProfileId, Singleton<TdF.Player.PlayerProfile>.Instance.GetProfile().Id);

        IRequest<IList<ItemUpgrade>> request = null;

        try {
            request = Registry.ItemUpgradeRequestFactory.PrepareGetOngoingItemUpgradesRequest(runningTrainingsCriteria);
        } catch (Exception e) {

            if (onFail != null) {

                onFail(e);
            }

            BelviniaManager.Instance.HandleErrors(e);
        }

        if (request != null) {
            yield return request.Send();

            if (request.IsSuccessful) {
                onSuccess(request.Result);
            } else {
                onFail(request.Error);
            }
        }
    }

    public IEnumerator SpeedUpTrainingCoroutine(ItemUpgrade upgradedItem, Price speedupFee, Action<ItemUpgradeTransaction> onSuccess, Action<Exception> onFail) {
        // Preparation is not inside a try here, so an exception while preparing leaves the
        // coroutine instead of reaching onFail.
        IRequest<ItemUpgradeTransaction> request = Registry.ItemUpgradeRequestFactory.PrepareSpeedupUpgradeRequest(upgradedItem.Id, speedupFee);

        yield return request.Send();

        if (request.IsSuccessful) {
            onSuccess(request.Result);
        } else {
            onFail(request.Error);
        }
    }

    /// <summary>An upgrade's refusal may come from a clock ahead of the server's: the time is asked again, the upgrades read back (reload) and the error handled.</summary>
    public static Action<Exception> Failed(Action reload, Action<Exception> onFail) {
        // Invalidation comes before reload, so the reload runs against freshly asked server time,
        // and the error is handled last.
        return delegate(Exception ex) {
            ServerTime.InvalidateServerTime();
            reload();
            Singleton<BelviniaManager>.Instance.HandleErrors(ex, onFail);
        };
    }
    #endregion
    #region Settings ---------------------------------------------
    /// <summary>
    /// Reads settings whose label matches settingsName in a single request, without paging.
    /// </summary>
    public IEnumerator GetSettingsCoroutine(string settingsName, Action<IList<Setting>> onSuccess, Action<Exception> onFail) {
        Criteria settingsCriteria = new Criteria();
        settingsCriteria.SetFieldSearch(ResourceFields.Label, settingsName);
        IRequest<IList<Setting>> settingsRequest = Registry.SettingResourceRequestFactory.PrepareGetResourcesRequest(settingsCriteria);
        yield return settingsRequest.Send();

        if (settingsRequest.IsSuccessful) {
            onSuccess(settingsRequest.Result);
        } else {
            onFail(settingsRequest.Error);
        }
    }

    #endregion
}
