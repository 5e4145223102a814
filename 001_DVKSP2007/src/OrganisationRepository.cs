using System;
using System.Collections.Generic;
using DVK.SP2007.Constants;
using Microsoft.SharePoint;

namespace DVK.SP2007
{
    /// <summary>
    /// Class that is responsible for retrieving organisations via <see cref="DvkOrganisations"/> list or cache.
    /// </summary>
    public class OrganisationRepository
    {
        private SPWeb _web;

        public OrganisationRepository(SPWeb web)
        {
            _web = web;
        }

        /// <summary>
        /// Returns all DVK-capable active or not organisation info from SharePoint cache or list.
        /// If cache is empty, list is queried and it is added to the cache.
        /// </summary>
        /// <returns>List of organisation info.</returns>
        /// <remarks>
        /// Organizations must be kept in cache for quick loading. There cannot be a situation when nobody can send messages,
        /// because outgoing list is empty.
        /// </remarks>
        public List<UnitInfo> GetDvkCapableOrganisations()
        {
            // The cached list is shared and returned as is; callers must not modify it.
            List<UnitInfo> organisations = new CacheProvider().GetCache()[Caching.DvkCapableOrganisationList] as List<UnitInfo>;

            if (organisations != null)
            {
                return organisations;
            }
            
            organisations = new List<UnitInfo>();

            SPListItemCollection organs = GetOrganizations();

            foreach (SPListItem item in organs)
            {
                // An organisation whose DvkCapable is empty counts as not capable.
                var dvkcapable = item[Fields.DvkCapable.Name] as bool? == true;

                if (dvkcapable)
                {
                    var orgInfo = new UnitInfo
                    {
                        Code = item[Fields.OrganisationCode.Name] as string,
                        Name = item[Fields.OrganisationName.Name] as string
                    };

                    organisations.Add(orgInfo);
                }
            }

            // Sorting throws if a capable organisation has no name.
            organisations.Sort((p1, p2) => p1.Name.CompareTo(p2.Name));

            // The cache lasts 15 minutes from creation with no sliding expiry, so list changes may
            // show up to 15 minutes late. Cache.Add keeps an existing entry if another request
            // added one first.
            new CacheProvider().GetCache().Add(Caching.DvkCapableOrganisationList, organisations,
                                               null, DateTime.Now.AddMinutes(15),
                                               TimeSpan.Zero, System.Web.Caching.CacheItemPriority.Normal, null);

            return organisations;
        }

        /// <summary>
        /// Returns all organisations from cache. If cache is empty, query is built and items are inserted into the cache.
        /// </summary>
        /// <returns><see cref="SPListItemCollection"/></returns>
        public SPListItemCollection GetOrganizations()
        {
            SPListItemCollection organizations = new CacheProvider().GetCache()[Caching.DvkOrganisationListitems] as SPListItemCollection;

            if (organizations == null)
            {
                // The list is located under this web's URL, so it must exist on this web.
                SPList list = _web.GetListFromUrl(_web.Url + "/Lists/DvkOrganisations/AllItems.aspx");
                organizations = list.Items;

                // The item collection is cached for the same 15 minutes as the capable list, so
                // both may reflect list data that old.
                new CacheProvider().GetCache().Add(Caching.DvkOrganisationListitems, organizations,
                                                   null, DateTime.Now.AddMinutes(15),
                                                   TimeSpan.Zero, System.Web.Caching.CacheItemPriority.Normal, null);

            }
            return organizations;
        }

    }
}
