/*
 * Shows the bike parts a player can request on the clan market, one tab per part category. Setup
 * stores the player's id and name, builds five level-sorted lists of requestable parts, then opens
 * the last selected tab. SelectTab maps the tab to a part type, or takes a one-shot highlight from
 * ClanMarketController, hides all pooled views and binds one request view per requestable part
 * followed by locked previews of higher levels. A request goes MakeRequest, then the confirmation
 * popup, then OnRequestConfirmed, which spends soft currency and on success notifies the market
 * controller and redraws the tab. Views are pooled and handed out by index counters that Clear
 * rewinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TdF.Managers;
using TdF.Stats.Structs;
using TdF.ResourcesManagement;
using TdF.Player;
using TdF.Localization;

namespace Selrolor.TdF {
    public class ClanMarketMakingRequestsController : MonoBehaviour {

		/// <summary>
		/// Caps the highest index into the level-sorted full part list that SetViewElements shows
		/// as a locked preview, which keeps the tab to nine entries when fewer than nine parts are
		/// requestable.
		/// </summary>
		private const int MAX_ITEMS_IN_REQUEST_VIEW = 9;	//the maximum number of items i will show in the users bike part request tab

		//===============================================================================================================
		// PREFAB REFERENCES
		//===============================================================================================================
        [SerializeField] MarketRequestConfirmationPopup requestConfirmationPopup;
        /// <summary>
        /// Supplies CanMakeNewRequest and the error popup, and receives each successful request.
        /// </summary>
        [SerializeField] ClanMarketController marketController;
		/// <summary>
		/// Instantiated under container whenever the pool of request views runs out.
		/// </summary>
		[SerializeField] MarketRequestElementView makeRequestViewPrefab;
        [SerializeField] LockedMarketRequestPanelView lockedRequestVievPrefab;
        [SerializeField] Transform container;

        //===============================================================================================================
        //	INSPECTOR REFERENCES
        //===============================================================================================================

        [SerializeField] List<MarketTabsAdjuster> sideTabs;
		[SerializeField] Sprite selectedTabSprite;
		[SerializeField] Sprite notSelectedTabSprite;

		//===============================================================================================================
		// LISTS CONTAINING OBJECTS FOR CURRENTLY SELECTED BIKE PART CATEGORY
		//===============================================================================================================

		/// <summary>
		/// List of bike parts player can make a request for in the currently selected category
		/// </summary>
		List<BikePartItem> currentlySelectedPartTypeList;
		/// <summary>
		/// Tab index in the order frame, handlebar, pedal, shifter, wheel; it starts at 0, so the
		/// first Setup opens frames, and later Setups reopen the last tab.
		/// </summary>
		int currentlySelectedListsIndex;


		/// <summary>
		/// Lits with filtered bike parts to make a request for
		/// </summary>
		List<BikePartItem> framesPlayerCanRequest = new List<BikePartItem>();
		/// <summary>
		/// Each list is rebuilt on every Setup and kept sorted by ascending level.
		/// </summary>
		List<BikePartItem> wheelsPlayerCanRequest = new List<BikePartItem>();
		List<BikePartItem> pedalsPlayerCanRequest = new List<BikePartItem>();
		List<BikePartItem> shiftersPlayerCanRequest = new List<BikePartItem>();
		List<BikePartItem> handleBarsPlayerCanRequest = new List<BikePartItem>();

		//===============================================================================================================
		//SPYFICBIKE PART DATA
		//===============================================================================================================

		/// <summary>
		/// Market data of the bike parts, taken from the game data manager
		/// </summary>
		List<BikePartMarketData> listWithBikePartsSpecyfications {
			// Read from the game data singleton on every access rather than stored here.
			get { return GameDataManager.Instance.BikePartsMarketDataList; }
		}

		//===============================================================================================================
		//DATA USED FOR FILLING THE REQUEST SCROLL RECT
		//===============================================================================================================
		string playersID;
		/// <summary>
		/// Both are stored by Setup and copied into every BikePartRequest, so Setup has to run
		/// before MakeRequest.
		/// </summary>
		string playersName;

		/// <summary>
		/// List of all instantiated MarketRequestPanelView
		/// </summary>
		List<MarketRequestElementView> cachedMarketRequestElementViews;
		/// <summary>
		/// List of all instantiated lockedMarketRequestPanelView
		/// </summary>
		List<LockedMarketRequestPanelView> cachedLockedMarketRequestPanelView;

		/// <summary>
		/// Determines to which instance of MarketRequestPanelView we are currently binding data
		/// </summary>
		int currentMarketRequestElementId = 0;

		/// <summary>
		/// Determines to which instance of LockedMarketRequestPanelView we are currently binding data
		/// </summary>
		int currentLockedMarketRequestPanelId = 0;

		public bool CanMakeNewRequest { get { return marketController.CanMakeNewRequest; } }

		// ====================================================================================
		//	MONOBEHAVIOUR METHODS
		// ====================================================================================

		/// <summary>
		/// Should be called when  the pop up loads
		/// </summary>
		public void Setup(string _playersID, string _playersName )
        {   
            // Setup must store the player data before anything else, because MakeRequest copies it
            // into each BikePartRequest.
            playersID = _playersID;
            playersName = _playersName;
			SetupListsOfBikepartsPlayerCanRequest();
			
			SelectTab(currentlySelectedListsIndex);
		}

		/// <summary>
		/// Redraws the current tab with no highlight; the lists are not rebuilt, so the tab shows
		/// the same parts as before.
		/// </summary>
		private void Refresh() {
			Clear();
			SetViewElements(currentlySelectedPartTypeList, -1);
		}

		/// <summary>
		/// Pooled views are hidden, not destroyed, and both counters return to 0 so the next
		/// binding pass reuses them from the start.
		/// </summary>
		public void Clear() {
			if ( cachedMarketRequestElementViews != null ) {
				for ( int i = 0; i < cachedMarketRequestElementViews.Count; i++ ) {
					cachedMarketRequestElementViews[i].gameObject.SetActive( false );
				}
			}
			currentMarketRequestElementId = 0;

			if ( cachedLockedMarketRequestPanelView != null ) {
				for ( int i = 0; i < cachedLockedMarketRequestPanelView.Count; i++ ) {
					cachedLockedMarketRequestPanelView[i].gameObject.SetActive( false );
				}
			}
			currentLockedMarketRequestPanelId = 0;
		}

		//returns the prepared list of requestable bike parts of the given type
		List<BikePartItem> GetBikePartsPlayerCanRequest(BikePartType type) {
			switch ( type ) {
				case BikePartType.FRAME: { return framesPlayerCanRequest; }
				case BikePartType.WHEEL: { return wheelsPlayerCanRequest; }
				case BikePartType.PEDAL: { return pedalsPlayerCanRequest; }
				case BikePartType.SHIFTER: { return shiftersPlayerCanRequest; }
				case BikePartType.HANDLEBAR: { return handleBarsPlayerCanRequest; }
				// An unknown type logs an error and falls back to the frame list.
				default: {
					Debug.LogError( "ClanMarketMakingRequestsController:: GetBikePartsPlayerCanRequest: asked for unknown bike parts category!" );
					return framesPlayerCanRequest;
				}
			}
		}

		void SetupListsOfBikepartsPlayerCanRequest() {
			framesPlayerCanRequest = FilterItemsPlayerCanRequestByType( BikePartType.FRAME );
			// The sort only sets display order; filtering already limited the list to levels the
			// player may request.
			framesPlayerCanRequest = framesPlayerCanRequest.OrderBy( o => o.Level ).ToList();

			handleBarsPlayerCanRequest = FilterItemsPlayerCanRequestByType( BikePartType.HANDLEBAR );
			handleBarsPlayerCanRequest = handleBarsPlayerCanRequest.OrderBy( o => o.Level ).ToList();

			pedalsPlayerCanRequest = FilterItemsPlayerCanRequestByType( BikePartType.PEDAL );
			pedalsPlayerCanRequest = pedalsPlayerCanRequest.OrderBy( o => o.Level ).ToList();

			wheelsPlayerCanRequest = FilterItemsPlayerCanRequestByType( BikePartType.WHEEL );
			wheelsPlayerCanRequest = wheelsPlayerCanRequest.OrderBy( o => o.Level ).ToList();

			shiftersPlayerCanRequest = FilterItemsPlayerCanRequestByType( BikePartType.SHIFTER );
			shiftersPlayerCanRequest = shiftersPlayerCanRequest.OrderBy( o => o.Level ).ToList();
		}


		/// <summary>
		/// shows only bike parts of a specific category
		/// links the bikePartItem to a scroll rectobject, called every time we select a new view
		/// takes all player bikeparts and links them to the bike part scroll rect
		/// player can see all the parts in his game
		/// </summary>
		public void SelectTab(int index) {
			currentlySelectedListsIndex = index;

			BikePartType type = BikePartType.FRAME;
			// Any index outside 0 to 4 shows frames.
			switch ( currentlySelectedListsIndex ) {
				case 0: { type = BikePartType.FRAME; break; }
				case 1: { type = BikePartType.HANDLEBAR; break; }
				case 2: { type = BikePartType.PEDAL; break; }
				case 3: { type = BikePartType.SHIFTER; break; }
				case 4: { type = BikePartType.WHEEL; break; }
				default: { type = BikePartType.FRAME; break; }
			}

			int levelToHighlight = -1;
			// A pending highlight overrides the chosen tab. Its level is shifted up by one, so a
			// stored level 3 highlights level 4. Resetting it to -1 makes it apply to one
			// SelectTab call only, and the tab index is then synced so the tab images match the
			// type shown.
			if ( ClanMarketController.HighlightBikePartLevel > 0 ) {
				type = ClanMarketController.HighlightBikePartType;
				levelToHighlight = ClanMarketController.HighlightBikePartLevel + 1;

				//reset highlight settings
				ClanMarketController.HighlightBikePartLevel = -1;

				if ( type == BikePartType.FRAME ) {
					currentlySelectedListsIndex = 0;
				}
				if ( type == BikePartType.HANDLEBAR ) {
					currentlySelectedListsIndex = 1;
				}
				if ( type == BikePartType.PEDAL ) {
					currentlySelectedListsIndex = 2;
				}
				if ( type == BikePartType.SHIFTER ) {
					currentlySelectedListsIndex = 3;
				}
				if ( type == BikePartType.WHEEL ) {
					currentlySelectedListsIndex = 4;
				}
			}

			// Without Clear, the new views would be appended after those of the previous tab.
			Clear();
			List<BikePartItem> list = GetBikePartsPlayerCanRequest( type );
			currentlySelectedPartTypeList = list;
			SetViewElements( list, levelToHighlight );

			SwapTabImages( currentlySelectedListsIndex );
		}

		/// <summary>
		/// Assumes sideTabs is ordered like the index mapping in SelectTab; an index out of range
		/// leaves every tab inactive.
		/// </summary>
		void SwapTabImages( int index ) {
			for ( int i = 0; i < sideTabs.Count; i++ ) {
				if ( i == index ) {
					sideTabs[i].SetAsActive();
				} else {
					sideTabs[i].SetAsInactive();
				}
			}
		}

		//this function returns bike parts up to the highest level the player owns of the given type
		List<BikePartItem> FilterItemsPlayerCanRequestByType(BikePartType type) {
			List<BikePartItem> list = ItemDatabase.Instance.GetBikePartList( type );
			List<BikePartItem> playerOwnedList = PlayerInventory.Instance.GetBikePartsList( type );

			// maxLevel is the highest owned level, or 0 when the player owns no part of this type.
			int maxLevel = ( playerOwnedList != null && playerOwnedList.Count > 0 ) ? playerOwnedList.Max( part => part.Level ) : 0;
			// For example, owning levels 1 and 4 yields levels 2, 3 and 4, while owning only level
			// 1 or nothing yields an empty list.
			list = list.FindAll( part => part.Level > 1 && part.Level <= maxLevel ); //level 1 is the players basic item that he cannot request

			return list;
		}

		void SetViewElements( List<BikePartItem> listOfParts, int levelToHighlight ) {

			foreach ( BikePartItem bikePartItem in listOfParts ) {
				// Market data is matched by item name and is null when no entry matches; a
				// highlight value of -1 matches no level.
				BikePartMarketData spec = GetItemsMarketData( bikePartItem );

				MarketRequestElementView view = GetFreeMarketRequestElementView();
				view.Setup( this, bikePartItem, spec, bikePartItem.Level == levelToHighlight );
			}

			// Locked previews need the category from the first element, so an empty requestable
			// list shows no locked previews either.
			if ( listOfParts != null && listOfParts.Count > 0 ) {
				BikePartType category = listOfParts[0].Type;
				List<BikePartItem> allBikePartsOfType = ItemDatabase.Instance.GetBikePartList( category );
				allBikePartsOfType = allBikePartsOfType.OrderBy( o => o.Level ).ToList();

				// The loop starts at Count + 1 because the requestable list omits level 1. With
				// one part per level and levels 1 to n at indices 0 to n-1, index Count + 1 is the
				// first level above the player's highest. For example, with 3 requestable parts,
				// indices 4 to 9 give 6 locked previews, 9 entries in all; the loop also stops at
				// the end of the full list.
				for ( int i = listOfParts.Count + 1; i <= MAX_ITEMS_IN_REQUEST_VIEW && i < allBikePartsOfType.Count; i++ ) {
					LockedMarketRequestPanelView view = GetFreeLockedMarketRequestPanelView();
					view.Setup( allBikePartsOfType[i].BundleName, allBikePartsOfType[i].ImageName, allBikePartsOfType[i].Level == levelToHighlight );
				}
			}
		}

		/// <summary>
		/// Returns the next pooled view, instantiating and caching a new one only once every cached
		/// view is in use in this pass. The counter advances either way, so each call within a pass
		/// gets a distinct view.
		/// </summary>
		MarketRequestElementView GetFreeMarketRequestElementView() {
			if ( cachedMarketRequestElementViews == null ) {
				cachedMarketRequestElementViews = new List<MarketRequestElementView>();
			}

			if ( currentMarketRequestElementId >= cachedMarketRequestElementViews.Count ) {
				MarketRequestElementView view = Instantiate( makeRequestViewPrefab, container );
				cachedMarketRequestElementViews.Add( view );

				currentMarketRequestElementId++;
				return view;
			} else {
				int id = currentMarketRequestElementId;
				currentMarketRequestElementId++;

				return cachedMarketRequestElementViews[id];
			}
		}

		/// <summary>
		/// Works the same way as GetFreeMarketRequestElementView, but for locked previews, with its
		/// own list and counter.
		/// </summary>
		LockedMarketRequestPanelView GetFreeLockedMarketRequestPanelView() {
			if ( cachedLockedMarketRequestPanelView == null ) {
				cachedLockedMarketRequestPanelView = new List<LockedMarketRequestPanelView>();
			}

			if ( currentLockedMarketRequestPanelId >= cachedLockedMarketRequestPanelView.Count ) {
				LockedMarketRequestPanelView view = Instantiate( lockedRequestVievPrefab, container );
				cachedLockedMarketRequestPanelView.Add( view );

				currentLockedMarketRequestPanelId++;
				return view;
			} else {
				int id = currentLockedMarketRequestPanelId;
				currentLockedMarketRequestPanelId++;

				return cachedLockedMarketRequestPanelView[id];
			}
		}

		/// <summary>
		/// Gets the spesifications of bike parts loaded in from server
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		BikePartMarketData GetItemsMarketData(BikePartItem item ) {
			// List.Find returns the first entry whose label equals the item name, or null.
			return listWithBikePartsSpecyfications.Find( p => p.bikePart_belviniaLabel == item.ItemName );
		}

		// ====================================================================================
		//	MAKE REQUEST BTN METHODS
		// ====================================================================================

		public void MakeRequest(string bikePartName) {
			// The request takes the current server time in ticks; if no spec matches the name,
			// only an error is logged and no popup opens.
			BikePartRequest bikePartData = null;

			BikePartMarketData spec = GetPartFromListOfSpecyfications( bikePartName );
            if (spec != null) {
                bikePartData = new BikePartRequest(playersID, playersName, spec, ServerTime.Now.Ticks, false);
                // OnRequestConfirmed runs only if the player confirms in the popup.
                requestConfirmationPopup.SetupDataAndOpen(bikePartData, OnRequestConfirmed);
            } else {
				Debug.LogError( "ClanMarketController::MakeRequset Selected item was not found in the spreadsheet!" );
			}
		}

		BikePartMarketData GetPartFromListOfSpecyfications( string bikePartName ) {
			// Linear search that returns the first spec whose label equals bikePartName, or null
			// when none does.
			for ( int i = 0; i < listWithBikePartsSpecyfications.Count; i++ ) {
				if ( bikePartName.Equals( listWithBikePartsSpecyfications[i].bikePart_belviniaLabel ) ) {
					return listWithBikePartsSpecyfications[i];
				}
			}
			return null;
		}

        void OnRequestConfirmed(BikePartRequest bikePartData)
        {
			// Spends the request's soft-currency cost and 0 of the second currency. On success,
			// the market controller records the request and the tab is redrawn; on failure, a
			// localized error is shown. The confirmation popup starts closing in both cases.
			PlayerInventory.Instance.RemoveCurrencies( bikePartData.costInSoftCurrency, 0, (successfull) => {
				if ( successfull ) {
					marketController.OnBikepartRequestSuccesfull( bikePartData );

					Refresh();
				} else {
					marketController.ErrorPopup.Show( LocalizationManager.Instance.GetLocalizedString("ID_MARKET_SERVER_ERROR_BIKE_PART_REQUEST") );
				}
				requestConfirmationPopup.StartClosing();
			} );
		}

        
    }
}
