/*
 * Serves pages of clans to a list view. Each page request turns the current filter into backend
 * criteria, sets limit and offset, and starts a coroutine; its result is turned into ClanBriefData
 * items numbered from the page start. Only one result callback is stored, so each response goes to
 * whichever callback was set most recently. Filters are stored through the injected IClanFilter.
 */
using Zenject;
using System;
using FullSerializer;
using System.Collections.Generic;
using UnityEngine;
using Selrolor.UI;

namespace Selrolor.Social.Clans {
	public class ClanListFromBelvinia : IClanListService, IServiceListDataProvider {
		[Inject]
		private Selrolor.UI.IPopup Popup { get; set; }
		[Inject]
		private ILocalizationService LocalizationService{ get; set; }



		[Inject]
		private IClanFilter clanBriefFilter;
		private OnReceivedListCallback onReceivedClanListCallback;
		private System.Action onClanFilterSetCallback;


		/// <summary>
		/// Always reports zero; the total clan count is not fetched.
		/// </summary>
		public void GetElementCount (Action<int> _onElementCountReceived){
			_onElementCountReceived.Invoke (0);	
		}

		/// <summary>
		/// Uses _first both as the backend offset and as the first item's number.
		/// </summary>
		public void GetSomeElements (int _count, int _first, OnReceivedListCallback _listResultCallback){
		    var clanCriteria = new Selrolor.Belvinia.Criteria();
			// Criteria are filled inside this callback; with ClanFilterHandler it runs at once, so
			// the filters are set before the limit, offset and request.
			this.clanBriefFilter.GetCurrentFilter(delegate(ClanBriefFilter _clanBriefFilter) {
				if (_clanBriefFilter != null && _clanBriefFilter.filters != null) {
					foreach (ClanFilter filter in _clanBriefFilter.filters) {
						switch (filter.parameter) {
							case FilterParameter.Name:
								clanCriteria.SetFieldSearch(Selrolor.Belvinia.Entities.ClanFields.Name, filter.value);
								break;
							case FilterParameter.Location:
								clanCriteria.SetPropertyFilter(ClanConstants.LOCATION_ID, filter.value);
								break;
							// Between filters the clan's member-count field, with value and
							// auxiliarValue as the bounds; other comparers filter a property named
							// after the enum member, cast to integer.
							case FilterParameter.MemberCount:
								if (filter.comparer == FilterComparer.Between) {
									clanCriteria.SetFieldFilterBetween(Selrolor.Belvinia.Entities.ClanFields.MembersCount, filter.value, filter.auxiliarValue);
								} else {
									clanCriteria.SetPropertyFilter (FilterParameter.MemberCount.ToString (), filter.value, GetOperator (filter.comparer),Selrolor.Belvinia.PropertyCastTypes.Integer);	
								}
								break;
							case FilterParameter.TrophyCount:
								clanCriteria.SetPropertyFilter (ClanConstants.CLAN_REQUIRED_TROPHIES_KEY, filter.value,GetOperator (filter.comparer),Selrolor.Belvinia.PropertyCastTypes.Integer);	
								break;
						}
					}
				}
			});
			this.onReceivedClanListCallback = _listResultCallback;
			// Convert.ToUInt32 throws OverflowException for a negative count or offset.
			clanCriteria.Limit = (uint?)Convert.ToUInt32(_count);
			clanCriteria.Offset = (uint?)Convert.ToUInt32(_first);
			MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine(
				MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.GetSomeClansFromBelvinia(_first, clanCriteria, OnBelviniaClansReceived)
			);
			}

		/// <summary>
		/// Unlike the other overload, the backend offset and the numbering start are separate:
		/// offset 40 with _first 0 skips 40 clans but numbers the first returned item 0.
		/// </summary>
		public void GetSomeElements (int _count, int offset, int _first, OnReceivedListCallback _listResultCallback){
			var clanCriteria = new Selrolor.Belvinia.Criteria();
			this.clanBriefFilter.GetCurrentFilter(delegate(ClanBriefFilter _clanBriefFilter) {
				// With no filter, or no filter list, the criteria carry only limit and offset.
				if (_clanBriefFilter == null || _clanBriefFilter.filters == null) {
					return;
				}
				foreach (ClanFilter filter in _clanBriefFilter.filters) {
					switch (filter.parameter) {
						case FilterParameter.Name:
							clanCriteria.SetFieldSearch(Selrolor.Belvinia.Entities.ClanFields.Name, filter.value);
							break;
						case FilterParameter.Location:
							clanCriteria.SetPropertyFilter(ClanConstants.LOCATION_ID, filter.value);
							break;
						case FilterParameter.MemberCount:
							if (filter.comparer == FilterComparer.Between) {
								clanCriteria.SetFieldFilterBetween(Selrolor.Belvinia.Entities.ClanFields.MembersCount, filter.value, filter.auxiliarValue);
							} else {
								clanCriteria.SetPropertyFilter (FilterParameter.MemberCount.ToString (), filter.value, GetOperator (filter.comparer),Selrolor.Belvinia.PropertyCastTypes.Integer);	
							}
							break;
						case FilterParameter.TrophyCount:
							clanCriteria.SetPropertyFilter (ClanConstants.CLAN_REQUIRED_TROPHIES_KEY, filter.value,GetOperator (filter.comparer),Selrolor.Belvinia.PropertyCastTypes.Integer);	
							break;
					}
				}
			});
			this.onReceivedClanListCallback = _listResultCallback;
			clanCriteria.Limit = (uint?)Convert.ToUInt32(_count);
			clanCriteria.Offset = (uint?)Convert.ToUInt32(offset);
			MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine(
				MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.GetSomeClansFromBelvinia(_first, clanCriteria, OnBelviniaClansReceived)
			);
		}

		private void OnBelviniaClansReceived(List<Selrolor.Belvinia.Entities.Clan> _clans, int _first, bool _isSuccessful){

			// On failure the callback gets null rather than an empty list.
			if (!_isSuccessful) {
				this.Popup.ShowAndLogError(this.LocalizationService.GetTranslationByKey(ClanServicesErrorCodes.ERROR_CLAN_LIST));
				if (this.onReceivedClanListCallback != null)
					this.onReceivedClanListCallback.Invoke (null);
				return;
			}
			// Logo ID and required trophies come from clan properties and must convert to int.
			// Items are numbered _first + i, so _first 100 with three clans gives 100, 101 and
			// 102.
			var toReturn = new List<IGetNumber>();
			for (int i = 0; i < _clans.Count; i++) {
				toReturn.Add( new ClanBriefData(
					_clans[i].Id,
					Convert.ToInt32(_clans[i].Properties[ClanConstants.LOGO_ID_KEY]),
					_clans[i].Name,
					_clans[i].Description,
					Convert.ToInt32(_clans[i].MembersCount),
					Convert.ToInt32(_clans[i].Properties[ClanConstants.CLAN_REQUIRED_TROPHIES_KEY]),
					_first + i)
				);
			}
			if (this.onReceivedClanListCallback != null){
				this.onReceivedClanListCallback.Invoke(toReturn);
			}
		}

		/// <summary>
		/// The caller's callback is held so that OnClanFilterSet can run it once the filter store
		/// confirms.
		/// </summary>
		public void SetFilter (ClanBriefFilter _filter, System.Action _onFilterSet)
		{
			this.onClanFilterSetCallback = _onFilterSet;
			this.clanBriefFilter.SetCurrentFilter (_filter, OnClanFilterSet);
		}

		private void OnClanFilterSet (){
			if (this.onClanFilterSetCallback != null)
				this.onClanFilterSetCallback.Invoke ();
		}

		/// <summary>
		/// Maps list comparers to backend operators; any other comparer, including Between, falls
		/// back to Equals.
		/// </summary>
		private Selrolor.Belvinia.FilterOperator GetOperator (FilterComparer comparer) {
			switch (comparer) {
			
				case FilterComparer.Equal:
					return Selrolor.Belvinia.FilterOperators.Equals;
				case FilterComparer.NotEqual:
					return Selrolor.Belvinia.FilterOperators.NotEquals;
				case FilterComparer.MoreThan:
					return Selrolor.Belvinia.FilterOperators.Greater;
				case FilterComparer.LessThan:
					return Selrolor.Belvinia.FilterOperators.Lesser;
				case FilterComparer.MoreOrEqualThan:
					return Selrolor.Belvinia.FilterOperators.GreaterEquals;
				case FilterComparer.LessOrEqualThan:
					return Selrolor.Belvinia.FilterOperators.LesserEquals;
				default:
					return Selrolor.Belvinia.FilterOperators.Equals;
			}
		}

	}
}
