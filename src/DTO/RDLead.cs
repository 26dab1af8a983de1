/*
 * Plain property bags for a JSON batch of leads: RDLead wraps the list, and each Lead carries its
 * contact fields plus the last conversion whose content is read by MitisLeadServico.
 */
using System;
using System.Collections.Generic;

namespace Services.DTO
{
    public class RDLead
    {
        public List<Lead> leads { get; set; }
    }

    /// <summary>
    /// One lead of the batch.
    /// </summary>
    public class Lead
    {
        public string name { get; set; }
        public string email { get; set; }
        public string company { get; set; }
        public string personal_phone { get; set; }
        public string mobile_phone { get; set; }
        public LastConversion last_conversion { get; set; }
    }

    public class LastConversion
    {
        public Content content { get; set; }
        public DateTime created_at { get; set; }
        public string cumulative_sum { get; set; }
        public string source { get; set; }
    }

    public class Content
    {
        /// <summary>
        /// Matched against the routing table in MitisLeadServico after spaces are removed and the
        /// text is lower-cased; a value with no match stops the save.
        /// </summary>
        public string identificador { get; set; }
        public string email_lead { get; set; }
    }

    public class CustomFields
    {
        public string Key { get; set; }
    }
}
