/*
 * Builds a translation ID from a LocKey number and asks the static onTranslationNeeded handler for
 * it, storing the answer in translatedKey.
 */
using Selrolor.Social;
using Selrolor.Social.Clans;
using System;
using UnityEngine;

public class ClansLocalizer : ILocalizationService
{
  public static Action<string, Action<string>> onTranslationNeeded;

  private string translatedKey = string.Empty;

  public string GetTranslationByKey(int key)
  {
    // Example: the value of LocKey.HasLeftTheChat becomes "ID_HasLeftTheChat".
    string translationID=((LocKey)key).ToString();

    translationID = "ID_" + translationID;

    if (onTranslationNeeded != null)
    {
      onTranslationNeeded(translationID, OnTranslationReceived);
    }

    // The result is the new translation only if the handler calls back before returning; otherwise
    // it is the previously stored text, or empty if none was ever received.
    return translatedKey;
  }

  public string GetTranslationByID(string id)
  {
    if (onTranslationNeeded != null)
    {
      onTranslationNeeded(id, OnTranslationReceived);
    }

    return translatedKey;
  }

  void OnTranslationReceived(string received)
  {
    translatedKey = received;
  }
}
