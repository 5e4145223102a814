using System;
using System.Resources;

namespace DVK.SP2007
{
    /// <summary>
    /// <see cref="System.Web.HttpContext"/> using resource manager for Asp.Net Applications.
    /// </summary>
    public class AspNetResourceManager : IDvkResourceManager
    {
        private readonly ResourceManager _baseResourceManager;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AspNetResourceManager"/> class.
        /// </summary>
        public AspNetResourceManager()
            : this(Resources.Dvk.ResourceManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AspNetResourceManager"/> class.
        /// </summary>
        /// <param name="baseResourceManager">The base resource manager.</param>
        public AspNetResourceManager(ResourceManager baseResourceManager)
        {
            _baseResourceManager = baseResourceManager;
        }

        #endregion

        /// <summary>
        /// Gets string from resource file defined by key. 
        /// </summary>
        /// <param name="key">Key of the resource.</param>
        /// <returns>String that was found from resource.</returns>
        public string GetString(string key)
        {
            return _baseResourceManager.GetString(key);
        }

        /// <summary>
        /// Gets string from resource file based on enum item.
        /// </summary>
        /// <typeparam name="T">Type of the enum</typeparam>
        /// <param name="enumValue">Element of an enum</param>
        /// <returns>String that was found based on enum from resource.</returns>
        public string GetResourceBasedOnEnumElement<T>(T enumValue)
        {
            return _baseResourceManager.GetResourceBasedOnEnumElement(enumValue);
        }

        /// <summary>
        /// Gets string from resource file based on enum item.
        /// </summary>
        /// <typeparam name="T">Type of the enum</typeparam>
        /// <param name="enumValue">Element of an enum</param>
        /// <param name="data">Data for resource format.</param>
        /// <returns>String that was found based on enum from resource.</returns>
        public string GetResourceBasedOnEnumElement<T>(T enumValue, params object[] data)
        {
            return _baseResourceManager.GetResourceBasedOnEnumElement(enumValue, data);
        }
    }
}
