using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using System.Resources;
using System.Web.Caching;

namespace DVK.SP2007
{
    /// <summary>
    /// Manager that gets string values from .resx file.
    /// It uses caching.
    /// </summary>
    public class JobsResourceManager : IDvkResourceManager
    {
        Dictionary<string, string> _dict;

        /// <summary>
        /// Default constructor which will use default resource file (Dvk.resx).
        /// </summary>
        public JobsResourceManager()
            : this("Dvk.resx")
        {
        }

        /// <summary>
        /// Constructor which takes resource file name as parameter
        /// </summary>
        /// <param name="resourceFileName"></param>
        public JobsResourceManager(string resourceFileName)
        {
            // Resources are loaded once here; later GetString calls never see file changes made
            // during this instance's lifetime.
            _dict = this.GetResources(resourceFileName);
        }

        /// <summary>
        /// Returns dictionary of resources. If they are stored in cache then from there,
        /// else it writes them in cache.
        /// </summary>
        /// <param name="resourceFileName">Name of the .resx to get resources from.</param>
        /// <returns>Dictionary of resource (key and respective value).</returns>
        private Dictionary<string,string> GetResources(string resourceFileName)
        {
            // A null or empty name falls back to the default file so the cache key and path are
            // always built from a real file name.
            if (string.IsNullOrEmpty(resourceFileName))
            {
                resourceFileName = "Dvk.resx";
            }

            #region get cached resources

            //set caching key
            string resourceCacheKey = "CachedJobsResources_" + resourceFileName;

            //get reference to cache
            Cache cache = new CacheProvider().GetCache();
            
            //is resources in cache?
            if (cache[resourceCacheKey] != null)
            {
                // Callers share this cached dictionary instance, so it must never be modified
                // after insertion.
                return cache[resourceCacheKey] as Dictionary<string, string>;
            }
            #endregion

            // The file is read from the Resources folder under the SharePoint setup path, not from
            // the site or the assembly.
            string resourcelocation = SPUtility.GetGenericSetupPath(@"Resources") + "\\" + resourceFileName;
            
            //get resources
            Dictionary<string, string> resources = new Dictionary<string, string>();
            using (ResXResourceReader resourceReader = new ResXResourceReader(resourcelocation))
            {
                foreach (DictionaryEntry resourceItem in resourceReader)
                {
                    // Add throws on a duplicate key; ToString throws if a resource value is null.
                    resources.Add(resourceItem.Key.ToString(), resourceItem.Value.ToString());
                }
            }
            #region put resources in cache
            //place computed resources in cache
            CacheDependency cachedependency = new CacheDependency(resourcelocation);
            cache.Insert(resourceCacheKey, resources, cachedependency);
            #endregion

            return resources;
        }

        /// <summary>
        /// Returns value of respective key in resource file.
        /// </summary>
        /// <param name="key">Key to get value of.</param>
        /// <returns>Returns value of respective key in resource file.</returns>
        public string GetString(string key)
        {
            string value;
            if (_dict.TryGetValue(key, out value))
            {
                return value;
            }
            // A missing key yields null, not an exception, so callers must handle null.
            return null;
        }

        /// <summary>
        /// Gets the resource corresponding to passed Enum element.
        /// </summary>
        /// <typeparam name="T">Enum type of passed element</typeparam>
        /// <param name="enumValue">enum value to get resource based on.</param>
        /// <returns>String resource.</returns>
        public string GetResourceBasedOnEnumElement<T>(T enumValue)
        {
            Type enumType = typeof(T);
            string enumElementName = Enum.GetName(enumType, enumValue);
            // The key is the enum type's simple name, underscore, member name, e.g.
            // DvkSendingStatus.Sent looks up "DvkSendingStatus_Sent"; a value with no named member
            // gives a null name and the key ends in "_".
            return GetString(enumType.Name + "_" + enumElementName);
        }

        /// <summary>
        /// Gets the resource corresponding to passed Enum element with specified parameters.
        /// Parameters that are passed should be in the format that is accepted by String.Format method as parameter
        /// and represented as {n}, where n is zero-based index.
        /// </summary>
        /// <typeparam name="T">Enum type of passed element</typeparam>
        /// <param name="enumValue">enum value to get resource based on.</param>
        /// <param name="data">Parameters that will be used to build string.</param>
        /// <returns>Write string resource with specified parameters.</returns>
        public string GetResourceBasedOnEnumElement<T>(T enumValue, params object[] data)
        {
            Type enumType = typeof(T);
            string enumElementName = Enum.GetName(enumType, enumValue);
            string resource = GetString(enumType.Name + "_" + enumElementName);
            // Formatting is skipped for a missing key so null is returned rather than
            // String.Format throwing on a null format.
            if (resource != null)
            {
                return string.Format(resource, data);
            }
            return resource;
        }

    }
}
