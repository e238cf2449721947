/*
 * Marks a language code as enabled for one company; IsDefault flags the company's default
 * language.
 */
using System;

namespace CALVARA.Entity
{
    public partial class Language
    {
        public string Id { get; set; }
        public int CompanyId { get; set; }
        public bool IsDefault { get; set; }
        public string CreateByUser { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
