/*
 * Represents a category in a tree, where ParentId points to the parent and is null at a root, and
 * TypeId refers to a CategoryType. Each category owns sets of articles, products, links, files and
 * support entries, and shares Item bookkeeping with them.
 */
using System;
using System.Collections.Generic;

namespace CALVARA.Entity
{
    public partial class Category
    {
        public Category()
        {
            // All child sets start empty rather than null, so callers can add to them without
            // checks.
            Articles = new HashSet<Article>();
            Products = new HashSet<Product>();
            Links = new HashSet<Link>();
            Files = new HashSet<File>();
            SupportOnlines = new HashSet<SupportOnline>();
        }

        public int Id { get; set; }
        public int? ParentId { get; set; }
        public string TypeId { get; set; }
        public string Image { get; set; }
        public virtual Item Item { get; set; }
        public virtual ICollection<Article> Articles { get; set; }
        public virtual ICollection<Product> Products { get; set; }
        public virtual ICollection<Link> Links { get; set; }
        public virtual ICollection<File> Files { get; set; }
        public virtual ICollection<SupportOnline> SupportOnlines { get; set; }
    }
}
