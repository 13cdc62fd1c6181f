/*
 * Simulated clan list service in which every request runs as a coroutine that waits one second
 * before answering. It reports a fixed total of 1000 clans. Page requests return random clan
 * entries numbered from the requested first index and never go past that total. SetFilter stores
 * the given filter after the same delay and then calls back.
 */
using UnityEngine;
using Selrolor.UI;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Selrolor.Social.Clans.Mocks
{
    using Zenject;

    public class ClanListServiceProviderMock : MonoBehaviour, IClanListService, IServiceListDataProvider
    {
        /// <summary>
        /// Total reported by GetElementCount, and also the upper bound on entry numbers.
        /// </summary>
        const int LIST_ELEMENT_COUNT = 1000;

        ClanBriefFilter ClanBriefFilter { get; set; }
        [Inject] private ILocationGetter LocationGetter { get; set; }
        [Inject] IClanLogoGetter ClanLogoGetterMock;//just for logo data generalization
        [SerializeField] LogoMock ClanLogoMock;
        public void GetSomeElements(int clanBriefCount, int clanBriefFirst, OnReceivedListCallback listResultCallback)
        {
            // The filter is captured when the request is made, not when the coroutine resumes.
            StartCoroutine(RetrieveSomeClanBriefs(clanBriefCount, clanBriefFirst, ClanBriefFilter, listResultCallback));
        }

        private IEnumerator RetrieveSomeClanBriefs(int clanBriefCount, int clanBriefFirst, ClanBriefFilter clanFilter, OnReceivedListCallback resultCallback)
        {
            yield return new WaitForSeconds(1f);
            List<IGetNumber> briefs = new List<IGetNumber>();
            int clanOrderNumber = clanBriefFirst;
            // Stops at the requested count or at entry 1000, whichever comes first. For example,
            // first 990 with count 20 yields 10 entries numbered 990 to 999.
            for (int i = 0; i < clanBriefCount && clanOrderNumber < LIST_ELEMENT_COUNT; i++)
            {
                // Integer Random.Range excludes its upper bound, so the logo ID runs from 0 to the
                // logo count minus one, members from 1 to 49 and trophies from 0 to 4999.
                briefs.Add(new ClanBriefData(RandomStrings.RandomText(10, true)
                                    , UnityEngine.Random.Range(0, ClanLogoMock.logos.Count)
                                    , RandomStrings.RandomName()
                                    , RandomStrings.RandomText(80, true)
                                    , UnityEngine.Random.Range(1, 50)
                                    , UnityEngine.Random.Range(0, 5000)
                                    , clanOrderNumber++));
            }

            resultCallback.Invoke(briefs);
            yield return null;
        }

        public void GetElementCount(Action<int> _onElementCountReceived)
        {
            StartCoroutine(GetCurrentElementCount(_onElementCountReceived));
        }

        private IEnumerator GetCurrentElementCount(Action<int> _onElementCountReceived)
        {
            yield return new WaitForSeconds(1f);
            if (_onElementCountReceived != null)
            {
                _onElementCountReceived.Invoke(LIST_ELEMENT_COUNT);
            }
        }

        public void SetFilter(ClanBriefFilter _filter, Action _onFilterSet)
        {
            StartCoroutine(SetCurrentFilter(_filter, _onFilterSet));
        }

        private IEnumerator SetCurrentFilter(ClanBriefFilter _filter, Action _onFilterSet)
        {
            yield return new WaitForSeconds(1f);
            // The filter takes effect only after the delay, so requests made in the meantime still
            // see the previous one.
            this.ClanBriefFilter = _filter;

            if (_onFilterSet != null)
            {
                _onFilterSet.Invoke();
            }
        }
    }
}
