using System;

namespace IXNENOR.SP2007
{
    /// <summary>
    /// Person data of a user, filled by an <see cref="IUserInfoManager{IdentifierType}"/> through a
    /// field mapping whose keys name these properties.
    /// </summary>
    [Serializable]
    public class PersonMetadata
    {
        public string FirstName { get; set; }
        public string SurName { get; set; }
        public string JobTitle { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
        public string OrganisationName { get; set; }
        public string DepartmentName { get; set; }
        public string PersonCode { get; set; }
        public string PersonName { get; set; }
    }
}
