/*
 * Holds the per-language Title and Description of a product, keyed by ProductId and LanguageId.
 */
using System;

namespace CALVARA.Entity
{
    public partial class ProductLanguage
    {
        public int ProductId { get; set; }
        public string LanguageId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
