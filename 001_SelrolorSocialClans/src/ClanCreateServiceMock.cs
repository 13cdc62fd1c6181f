/*
 * Simulates the clan-creation backend without a network. TryToCreateAClan stores the request and
 * its callback in fields and starts a MEC coroutine. The coroutine waits five seconds and then
 * compares the request with a fixed in-memory list of clans. A clan with both the same name and
 * the same logo ID counts as existing, and the callback receives an empty string. Otherwise the
 * callback receives a random ten-character ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace  Selrolor.Social.Clans
{
    using Selrolor.Core;
    using UnityEngine;

    public class ClanCreateServiceMock : IClanCreateService
    {
        /// <summary>
        /// Fixed clans that each request is checked against. For example, a request named
        /// "Duplicated" with logo ID 2 is reported as already existing.
        /// </summary>
        ClanBasicInfo[] existingClans = new ClanBasicInfo[] { new ClanBasicInfo("Selrolor",1,"Best Clan",0, "PL"),
                                                              new ClanBasicInfo("Duplicated",2,"Test of Clan",0, "PL") };

        /// <summary>
        /// The pending request and callback live in fields, so a second call made during the delay
        /// overwrites the first before its check runs.
        /// </summary>
        ClanBasicInfo newClan;
        Action<string> onCreationRequest;
        public void TryToCreateAClan(ClanBasicInfo _clanBasicInfo, Action<string> _onCreationRequestCallback)
        {
            newClan = _clanBasicInfo;
            onCreationRequest = _onCreationRequestCallback;
            MovementEffects.Timing.RunCoroutine(_CreationRequest());
        }

        IEnumerator<float> _CreationRequest()
        {
            // The time is added here to emulate the normal network delay
            yield return MovementEffects.Timing.WaitForSeconds(5.0f);
            for (int i = 0; i < existingClans.Length; ++i)
            {
                // A match needs both the name and the logo ID. The same name with a different logo
                // passes and gets a new ID.
                if (existingClans[i].ClanName == newClan.ClanName && existingClans[i].LogoID == newClan.LogoID)
                {
                    Debug.LogError("Then clan couldn't be created because another clan with the same name already exists!!");
                    if (onCreationRequest != null)
                    {
                        onCreationRequest(string.Empty);
                    }

                    yield break;
                }

            }

            onCreationRequest(RandomStrings.RandomText(10, true));

            yield return 0;
        }


    }
}
