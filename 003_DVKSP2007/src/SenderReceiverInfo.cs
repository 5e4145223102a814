using System;

namespace DVK.SP2007
{
    /// <summary>
    /// Sender or recipient of a DVK message: organisation, its unit and the person.
    /// </summary>
    [Serializable]
    public class SenderReceiverInfo
    {
        public UnitInfo Organisation { get; set; }
        public UnitInfo OrganisationUnit { get; set; }
        public UnitInfo Person { get; set; }
        public string Email { get; set; }
        public string JobCode { get; set; }
        public string JobTitle { get; set; }
        public string Telephone { get; set; }
    }
}
