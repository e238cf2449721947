/*
 * Holds the per-language Title and Description of a category, keyed by CategoryId and LanguageId,
 * with a link back to the category.
 */
using System;

namespace CALVARA.Entity
{
    public partial class CategoryLanguage
    {
        public int CategoryId { get; set; }
        public string LanguageId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public virtual Category Category { get; set; }
    }
}
