/*
 * Maps one domain name to a company through CompanyId.
 */
using System;

namespace CALVARA.Entity
{
    public partial class CompanyDomain
    {
        public int Id { get; set; }
        public int CompanyId { get; set; }
        public string Domain { get; set; }
    }
}
