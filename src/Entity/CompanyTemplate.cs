/*
 * Links a template, by its name, to a company through CompanyId.
 */
using System;

namespace CALVARA.Entity
{
    public partial class CompanyTemplate
    {
        public int Id { get; set; }
        public int CompanyId { get; set; }
        public string TemplateName { get; set; }
    }
}
