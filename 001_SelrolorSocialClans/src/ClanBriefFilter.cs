/*
 * Serializable search criteria for clans. A ClanBriefFilter holds a list of ClanFilter conditions,
 * and each condition pairs a parameter and a comparer with one or two string values. The
 * convenience constructor builds a single condition and can append a member-count condition.
 */
namespace Selrolor.Social.Clans
{
    using System.Collections.Generic;

    [System.Serializable]
    public class ClanBriefFilter
    {
        public List<ClanFilter> filters = new List<ClanFilter>();
       
        public ClanBriefFilter(FilterParameter _parameter, string _value, bool filterOutWithNoMembers = false, FilterComparer _match = FilterComparer.Equal)
        {
            filters = new List<ClanFilter>
            {
                new ClanFilter(_parameter, _match, _value)
            };
            // With the flag set, a second condition keeps only clans whose member count is Between
            // "1" and "50", with both bounds given as strings.
            if (filterOutWithNoMembers)
            {
                filters.Add(new ClanFilter(FilterParameter.MemberCount, FilterComparer.Between, "1", "50"));
            }
        }
       

        /// <summary>
        /// Stores the caller's list itself rather than a copy, so later changes to that list also
        /// change this filter.
        /// </summary>
        public ClanBriefFilter(List<ClanFilter> _clanFilters)
        {
            filters = _clanFilters;
        }
    }

    [System.Serializable]
    public class ClanFilter
    {
        public FilterParameter parameter;
        public FilterComparer comparer;
        public string value = string.Empty;
        public string auxiliarValue = string.Empty;

        public ClanFilter(FilterParameter _parameter, FilterComparer _comparer, string _value, string _auxiliarValue)
        {
            this.parameter = _parameter;
            this.comparer = _comparer;
            this.value = _value;
            this.auxiliarValue = _auxiliarValue;
        }
        /// <summary>
        /// auxiliarValue keeps its empty default here. It carries the second bound for Between, as
        /// in the member-count condition above.
        /// </summary>
        public ClanFilter(FilterParameter _parameter, FilterComparer _comparer, string _value)
        {
            this.parameter = _parameter;
            this.comparer = _comparer;
            this.value = _value;
        }
    }
}
