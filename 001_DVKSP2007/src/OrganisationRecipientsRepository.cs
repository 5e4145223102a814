/*
 * Reads and adds rows of the DvkOrganisationRecipients list in the web given to the constructor,
 * where a row is identified by an organisation code and a person code. Both lookups run through
 * the stored web with the caller's rights. AddNewOrganisationRecipient first calls FindRecipient
 * to reject a duplicate pair, then writes the new row under elevated privileges. Every method
 * resolves the list from the web URL again on each call.
 */
using System;
using System.Security;
using Microsoft.SharePoint;

namespace DVK.SP2007
{
    public class OrganisationRecipientsRepository
    {
        private SPWeb _web;

        public OrganisationRecipientsRepository(SPWeb web)
        {
            _web = web;
        }

        public SPListItem FindRecipient(string organisationCode, string personCode)
        {
            // The list is found from the web's own URL plus a fixed list path, so it must exist
            // under that path in this web.
            SPList list = _web.GetListFromUrl(_web.Url + "/Lists/DvkOrganisationRecipients/AllItems.aspx");
            SPQuery query = new SPQuery();
            query.RowLimit = 1;
            // SecurityElement.Escape replaces XML special characters such as < and &, so a code
            // containing them stays a literal value inside the CAML. Both codes must match, and
            // with RowLimit 1 at most one row comes back.
            query.Query = "<Where><And><Eq><FieldRef Name='RecipientOrganisationCode' /><Value Type='Text'>" + SecurityElement.Escape(organisationCode) + "</Value></Eq><Eq><FieldRef Name='RecipientPersonCode' /><Value Type='Text'>" + SecurityElement.Escape(personCode) + "</Value></Eq></And></Where>";
            
            SPListItemCollection fc = list.GetItems(query);

            // A null result means no matching pair, which AddNewOrganisationRecipient reads as "no
            // duplicate".
            if (fc.Count == 0)
            {
                return null;
            }
            else
            {
                return fc[0];
            }

        }

        /// <summary>
        /// Returns person recipient rows for organisation
        /// </summary>
        public SPListItemCollection GetOrganisationRecipients(string organisationCode)
        {
            SPList list = _web.GetListFromUrl(_web.Url + "/Lists/DvkOrganisationRecipients/AllItems.aspx");
            SPQuery query = new SPQuery();
            // At most 100 rows are returned and no paging is done here.
            query.RowLimit = 100;
            query.Query = string.Format(@"<Where>
                                <Eq><FieldRef Name='{0}' /><Value Type='Text'>{1}</Value></Eq>
                            </Where>", "RecipientOrganisationCode", SecurityElement.Escape(organisationCode));

            SPListItemCollection fc = list.GetItems(query);
            return fc;
        }

        public void AddNewOrganisationRecipient(string personCode, string organisationCode, string firstName, string surName, string email, string jobTitle, string department, string workPhone)
        {
            // The duplicate check runs with the caller's rights, before the elevated block, and
            // throws DvkException when the pair already exists.
            var existingRecipient = FindRecipient(organisationCode, personCode);
            if (existingRecipient != null)
            {
                throw new DvkException(string.Format("Recipient with personal code: {0} and organisation code: {1} already exists.", personCode, organisationCode));
            }

            // The insert runs with elevated rights, through a web opened inside the delegate, so
            // callers without write access to the list can still add recipients.
            SPSecurity.RunWithElevatedPrivileges(delegate()
            {
                // A fresh SPSite is opened inside the delegate because objects such as _web that
                // were created before elevation keep the caller's identity. Both objects are
                // disposed by the using blocks.
                using (SPSite elevatedSite = new SPSite(_web.Url))
                using (SPWeb elevatedWeb = elevatedSite.OpenWeb())
                {
                    SPList orgList = elevatedWeb.GetListFromUrl(elevatedWeb.Url + "/Lists/DvkOrganisationRecipients/AllItems.aspx");
                    SPListItem newItem = orgList.Items.Add();
                    newItem["RecipientPersonCode"] = personCode;
                    newItem["RecipientOrganisationCode"] = organisationCode;
                    newItem["FirstName"] = firstName;
                    newItem["SurName"] = surName;
                    newItem["Email"] = email;
                    newItem["JobTitle"] = jobTitle;
                    newItem["Department"] = department;
                    newItem["WorkPhone"] = workPhone;
                    // Update saves the row; without it the values set above are not stored.
                    newItem.Update();
                }
            });


        }
    }
}
