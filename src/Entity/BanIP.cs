/*
 * Records a banned IP address with a note, scoped to a company by CompanyId.
 */
using System;

namespace CALVARA.Entity
{
    public partial class BanIP
    {
        public string IP { get; set; }
        public string Note { get; set; }
        public int CompanyId { get; set; }
    }
}
