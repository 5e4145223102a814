using System.Collections.Generic;

namespace IXNENOR.SP2007
{
    /// <summary>
    /// Interface for supplying mapping between
    /// XML document codes and SharePoint List internal names.
    /// </summary>
    public interface IMapping
    {
        /// <summary>
        /// Gets the mapping.
        /// </summary>
        /// <returns></returns>
        Dictionary<string, string> GetMapping();
    }

    /// <summary>
    /// Looks up person metadata for a user by an identifier of the caller's chosen type.
    /// </summary>
    public interface IUserInfoManager<IdentifierType>
    {
        PersonMetadata GetUserInfo(IdentifierType identifier);
    }
}
