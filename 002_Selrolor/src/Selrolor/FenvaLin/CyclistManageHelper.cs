/*
 * Gives the player a cyclist they do not yet own, together with the training item for that
 * cyclist's league and the requested level. It runs as a callback chain: add both items, reload
 * the inventory, set the training level as the cyclist's default, then run the follow-up popups
 * and the caller's callback. Each failure hides the waiting popup and passes an exception to
 * errorCallback. Validation failures go through HandleError, which also logs the message.
 */
using System;
using UnityEngine;
using TdF.ResourcesManagement;
using TdF.Player;
using Selrolor.TdF;
using Selrolor.Belvinia.Entities;
using System.Linq;
using Payment;

namespace Selrolor.FenvaLin
{
  public class CyclistManageHelper
  {
    public CyclistManageHelper ()
    {

    }

    public void GiveCyclist (int cyclistId, int trainingLevel, Action callback, Action<Exception> errorCallback)
    {
      if (!PlayerInventory.Instance.BoughtCyclistsIds.Contains(cyclistId))
      {
        // Each exit path below hides this popup again, either in a callback or in HandleError.
        Helpers.ShowWaitingPopup (true);

        ItemsCollection itemsCollection = new ItemsCollection ();

        CyclistItem currentCyclistItem = ItemDatabase.Instance.GetCyclistItemByID (cyclistId);
        if(currentCyclistItem != null)
        {
          itemsCollection.Add (currentCyclistItem.label, 1);

          // The first static entry whose CyclistId matches is used.
          CyclistStaticData cyclistStaticData = GameDataManager.Instance.CyclistsStaticDataList.Find (c => c.CyclistId == cyclistId);

          if (cyclistStaticData != null)
          {
            // LeagueLevel is 1-based and converted to a 0-based index into TrainingStaticDataList.
            // For example, a league value of 2 reads index 1.
            int leagueIndex = (int)cyclistStaticData.LeagueLevel - 1;
            LeagueCategory leagueLevel = cyclistStaticData.LeagueLevel;
            // trainingLevel is 1-based within the league's list, so level 1 picks entry 0. A value
            // of 0 or one past the count is rejected.
            if (trainingLevel > 0 &&
              trainingLevel <= TrainingManager.Instance.TrainingStaticDataList[leagueIndex].Count)
            {
              Item targetItem = TrainingManager.Instance.TrainingStaticDataList[leagueIndex][trainingLevel - 1].Item;
              if (targetItem != null)
              {
                // The cyclist and the training item go into one collection, so both are granted in
                // a single AddItems call.
                itemsCollection.Add (targetItem.Label, 1);

                // GIVING
                PlayerInventory.Instance.AddItems (itemsCollection, (bool success) =>
                  {
                    if (success)
                    {
                      // The inventory is reloaded before the default training level is set, so
                      // that step sees the newly added items.
                      PlayerInventory.Instance.LoadPlayerInventory (() =>
                        {
                          if (ScreenManager.Instance != null)
                          {
                            ((TDFScreenManager)ScreenManager.Instance).topUI.refresh ();
                          }

                          TrainingManager.Instance.SetHigherTrainingLevelAsDefaultForCyclist(cyclistId, trainingLevel, targetItem, () =>
                          {
                              // GUIDE RETENTION
                              Singleton<RateAppHelper>.Instance.HandleCyclist(leagueLevel, true);

                              // INFO POPUP ABOUT BIKE PARTS
                              ServiceLocator.Instance.Info.BikePartsInfo_DisplayInfoPopupIfNeeded(leagueLevel);

                              Helpers.ShowWaitingPopup (false);
                              if (callback != null)
                              {
                                callback ();
                              }
                          },
                          (Exception ex) =>
                              {
                                  Helpers.ShowWaitingPopup(false);
                                  if (errorCallback != null)
                                  {
                                      errorCallback(ex);
                                  }
                              });
                        }, (Exception ex) => {
                          Helpers.ShowWaitingPopup (false);
                          if (errorCallback != null)
                          {
                            errorCallback (ex);
                          }
                        });
                    }
                    else
                    {
                      // AddItems reported failure without an exception, so an error message is
                      // built from the ids involved.
                      string commonError = "CyclistManageHelper::GiveCyclist - add items unknown error - cyclist id: " + cyclistId + ", training level: " + trainingLevel + ", league index: " + leagueIndex;
                      HandleError (commonError, true, errorCallback);
                    }
                  }, (Exception ex) => {
                    Helpers.ShowWaitingPopup (false);
                    if (errorCallback != null)
                    {
                      errorCallback (ex);
                    }
                  }, null);
                // GIVING
              }
              else
              {
                HandleError ("CyclistManageHelper::GiveCyclist - no such training item for cyclist with id: " + cyclistId +
                  ", training level: " + trainingLevel + ", league index: " + leagueIndex, true, errorCallback);
              }
            }
            else
            {
              HandleError ("CyclistManageHelper::GiveCyclist - wrong training level: " + trainingLevel, true, errorCallback);
            }
          }
          else
          {
            HandleError ("CyclistManageHelper::GiveCyclist - there is no cyclist static data for cyclist with id: " + cyclistId, true, errorCallback);
          }
        }
        else
        {
          HandleError ("CyclistManageHelper::GiveCyclist - there is no item for cyclist with id: " + cyclistId, true, errorCallback);
        }
      }
      else
      {
        // Already owning the cyclist is only logged as a warning, but errorCallback still receives
        // an exception.
        HandleError ("CyclistManageHelper::GiveCyclist - player already have cyclist with id: " + cyclistId, false, errorCallback);
      }
    }

    /// <summary>
    /// Shared exit for validation failures: hides the waiting popup, logs the text as an error or a
    /// warning, and wraps the same text in an exception for the caller.
    /// </summary>
    void HandleError(string errorText, bool isError, Action<Exception> errorCallback)
    {
      Helpers.ShowWaitingPopup (false);

      if (isError) Debug.LogError(errorText);
      else Debug.LogWarning (errorText);

      if (errorCallback != null)
      {
        errorCallback (new Exception (errorText));
      }
    }
  }
}
