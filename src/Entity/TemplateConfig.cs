/*
 * Assigns a template to a company's domain between FromDate and ToDate, with creation audit. Both
 * bounds are stored as integers, not dates.
 */
using System;

namespace CALVARA.Entity
{
    public partial class TemplateConfig
    {
        public int Id { get; set; }
        public int CompanyId { get; set; }
        public string DomainName { get; set; }
        public string TemplateName { get; set; }
        public int FromDate { get; set; }
        public int ToDate { get; set; }
        public string CreateByUser { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
