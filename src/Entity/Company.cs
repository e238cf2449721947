/*
 * Represents a company known only by its Id. It owns its template assignments, domains and
 * template configurations, while other entities refer back to it through their CompanyId columns.
 */
using System;
using System.Collections.Generic;

namespace CALVARA.Entity
{
    public partial class Company
    {
        public Company()
        {
            // The collections start empty instead of null.
            CompanyTemplates = new HashSet<CompanyTemplate>();
            CompanyDomains = new HashSet<CompanyDomain>();
            TemplateConfigs = new HashSet<TemplateConfig>();
        }

        public int Id { get; set; }
        public virtual ICollection<CompanyTemplate> CompanyTemplates { get; set; }
        public virtual ICollection<CompanyDomain> CompanyDomains { get; set; }
        public virtual ICollection<TemplateConfig> TemplateConfigs { get; set; }
    }
}
