using System;

namespace DVK.SP2007
{
    /// <summary>
    /// Class that manages project's resource files. 
    /// </summary>
    public interface IDvkResourceManager
    {
        /// <summary>
        /// Returns project's resource based on key.
        /// </summary>
        /// <param name="key">String name defined in the project's resource files.</param>
        /// <returns>String content, which resource file has with given key.</returns>
        string GetString(string key);
        
        /// <summary>
        /// Returns project's enum based string resource.
        /// Naming conventions: for enums all constants defined must be consistent with enum name and datamember values.
        /// E.g. MessageStatus.Sent is assumed to be defined as constant: Constants.MessageStatusOut, therefore enum name "MessageStatus" with const prefix "Out" forms resource file's key: "MessageStatusOutSent". 
        /// </summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <param name="enumValue">Enum value.</param>
        /// <returns>Project's resource based on enum value.</returns>
        string GetResourceBasedOnEnumElement<T>(T enumValue);

        /// <summary>
        /// Returns project's enum based string resource.
        /// Naming conventions: for enums all constants defined must be consistent with enum name and datamember values.
        /// E.g. MessageStatus.Sent is assumed to be defined as constant: Constants.MessageStatusOut, therefore enum name "MessageStatus" with const prefix "Out" forms resource file's key: "MessageStatusOutSent". 
        /// </summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <param name="enumValue">Enum value.</param>
        /// <param name="data">Additional data that check be used in String.Format method.</param>
        /// <returns>Project's resource based on enum value.</returns>
        string GetResourceBasedOnEnumElement<T>(T enumValue, params object[] data);
    }
}
