using System;
using System.Resources;

namespace DVK.SP2007
{
    /// <summary>
    /// Extensions to resource managers
    /// </summary>
    public static class ResourceManagerExtensions
    {
        /// <summary>
        /// Gets string from resource file based on enum item.
        /// </summary>
        /// <typeparam name="T">Type of the enum</typeparam>
        /// <param name="resourceManager">The resource manager.</param>
        /// <param name="enumValue">Element of an enum</param>
        /// <returns>String that was found based on enum from resource.</returns>
        public static string GetResourceBasedOnEnumElement<T>(this ResourceManager resourceManager, T enumValue)
        {
            // The resource key is "<enum type name>_<member name>". Example:
            // DvkSendingStatus.Sent looks up "DvkSendingStatus_Sent".
            var type = typeof(T);
            // If the value is not a defined member, GetName returns null and the key ends with a
            // bare "_".
            var enumElementName = Enum.GetName(type, enumValue);
            var resourceKey = type.Name + "_" + enumElementName;

            return resourceManager.GetString(resourceKey);
        }

        /// <summary>
        /// Gets string from resource file based on enum item.
        /// </summary>
        /// <typeparam name="T">Type of the enum</typeparam>
        /// <param name="resourceManager">The resource manager.</param>
        /// <param name="enumValue">Element of an enum</param>
        /// <param name="data">Data for resource format.</param>
        /// <returns>String that was found based on enum from resource.</returns>
        public static string GetResourceBasedOnEnumElement<T>(this ResourceManager resourceManager, T enumValue, params object[] data)
        {
            var type = typeof(T);
            var enumElementName = Enum.GetName(type, enumValue);
            var resourceKey = type.Name + "_" + enumElementName;

            // A key with no resource makes GetString return null, and string.Format then throws
            // ArgumentNullException.
            return string.Format(resourceManager.GetString(resourceKey), data);
        }
    }
}
