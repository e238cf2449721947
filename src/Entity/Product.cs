/*
 * Represents a product in a category, with an image and a Tag. It shares Item bookkeeping and has
 * one ProductLanguage per translation.
 */
using System;
using System.Collections.Generic;

namespace CALVARA.Entity
{
    public partial class Product
    {
        public Product()
        {
            // Translations start empty, not null.
            ProductLanguages = new HashSet<ProductLanguage>();
        }

        public int Id { get; set; }
        public int CategoryId { get; set; }
        public string Image { get; set; }
        public string Tag { get; set; }
        public virtual Item Item { get; set; }
        public virtual ICollection<ProductLanguage> ProductLanguages { get; set; }
    }
}
