/*
 * Builds the clan market list inside a ScrollRect from per-member request and donation
 * collections. SetData destroys the current rows, flattens both inputs into single lists, and adds
 * one ClanMarketElementView per request. Each row gets a count of donations whose part name and
 * receiver match that request and that fall inside its active time window. AddNewElement adds a
 * single fresh request with zero donations at the top.
 */
using Selrolor.Belvinia.Logging;
using Selrolor.Belvinia.Protocol.JSON;
using Selrolor.Belvinia.Services;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
    /// <summary>
    /// Fills the list with market elements built from the clan's requests and donations.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ClanMarketListController : MonoBehaviour
    {
        [SerializeField]
        private ClanMarketController marketController;
        [SerializeField]
        private ClanMarketElementView elementListPrefab;

        private ScrollRect _scroll;

        /// <summary>
        /// Fetched on first use and cached; RequireComponent ensures a ScrollRect exists on this
        /// object.
        /// </summary>
        private ScrollRect Scroll
        {
            get
            {
                if (_scroll == null)
                {
                    _scroll = GetComponent<ScrollRect>();
                }
                return _scroll;
            }
        }

        /// <summary>
        /// Walks children from last to first. Destroy takes effect later in the frame, so the old
        /// rows are still children when SetData adds the new ones.
        /// </summary>
        public void Clear()
        {
            int contentCount = Scroll.content.transform.childCount - 1;

            for (int i = contentCount; i >= 0; i--)
            {
                Destroy(Scroll.content.transform.GetChild(i).gameObject);
            }
        }

        public void SetData(List<ClanMembersBikePartDonations> listOfAllDonations, List<ClanMembersBikePartRequests> listOfAllRequests)
        {
            Clear();

            List<BikePartRequest> requests = CreateListOfRequests(listOfAllRequests);
            List<BikePartDonation> donations = CreateListOfDonations(listOfAllDonations);

            CreateViewElements(requests, donations);
        }

        /// <summary>
        /// A null or empty input, or a member with a null requests list, contributes nothing; the
        /// result is never null.
        /// </summary>
        private List<BikePartRequest> CreateListOfRequests(List<ClanMembersBikePartRequests> listOfAllRequests)
        {
            List<BikePartRequest> requests = new List<BikePartRequest>();

            if (listOfAllRequests != null && listOfAllRequests.Count > 0)
            {
                for (int i = 0; i < listOfAllRequests.Count; i++)
                {
                    if (listOfAllRequests[i].requests != null)
                        requests.AddRange(listOfAllRequests[i].requests);
                }
            }

            return requests;
        }

        private List<BikePartDonation> CreateListOfDonations(List<ClanMembersBikePartDonations> listOfAllDonations)
        {
            List<BikePartDonation> donations = new List<BikePartDonation>();

            if (listOfAllDonations != null && listOfAllDonations.Count > 0)
            {
                for (int i = 0; i < listOfAllDonations.Count; i++)
                {
                    if (listOfAllDonations[i].donations != null)
                    {
                        donations.AddRange(listOfAllDonations[i].donations);
                    }
                }
            }

            return donations;
        }

        private void CreateViewElements(List<BikePartRequest> requests, List<BikePartDonation> donations)
        {
            if (requests != null && requests.Count > 0)
            {
                for (int i = 0; i < requests.Count; i++)
                {
                    BikePartRequest bikePartRequest = requests[i];
                    int ammountOfDonationsForCurrentBikePart = CountDonationsForBikePart(donations, bikePartRequest);
                    ClanMarketElementData data = new ClanMarketElementData(bikePartRequest, ammountOfDonationsForCurrentBikePart);
                    ClanMarketElementView elementView = Instantiate(elementListPrefab);
                    elementView.transform.SetParent(Scroll.content, false);
                    elementView.SetData(data);
                }
            }
        }

        /// <summary>
        /// A donation counts only if its part label equals the request's part name, its receiver
        /// equals the asker, and its time lies inside the request window.
        /// </summary>
        private int CountDonationsForBikePart(List<BikePartDonation> donations, BikePartRequest bikePartRequest)
        {
            int donationsCount = 0;

            for (int i = 0; i < donations.Count; i++)
            {
                if (bikePartRequest.bikePartName.Equals(donations[i].bikePart_belviniaLabel) &&
                    bikePartRequest.askerID.Equals(donations[i].receiverID) &&
                    DonationHappenedAfterRequestAndBeforeRequestEnds(donations[i], bikePartRequest))
                {
                    donationsCount++;
                }
            }

            return donationsCount;
        }

        /// <summary>
        /// Both bounds are strict, so a donation stamped exactly at the request time or exactly at
        /// its end is not counted. Example: a 60-minute limit makes the window 36,000,000,000 ticks
        /// long.
        /// </summary>
        private bool DonationHappenedAfterRequestAndBeforeRequestEnds(BikePartDonation donation, BikePartRequest bikePartRequest)
        {
            if (donation.timeDonated_ticks > bikePartRequest.timeRequested_ticks &&
                donation.timeDonated_ticks < (bikePartRequest.timeRequested_ticks + (marketController.TimeLimitations.minutesAfterRequestIsNotActive * 600_000_000L /*one minute in ticks*/)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The row's SetData runs before it is parented, so its own move to the top has no effect
        /// there; SetSiblingIndex(0) after parenting puts the new request first.
        /// </summary>
        public void AddNewElement(BikePartRequest request)
        {
            ClanMarketElementData data = new ClanMarketElementData(request, 0);
            ClanMarketElementView elementView = Instantiate(elementListPrefab);
            elementView.SetData(data);
            elementView.transform.SetParent(Scroll.content, false);
            elementView.transform.SetSiblingIndex(0);
        }
    }
}
