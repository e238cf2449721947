/*
 * Shared bookkeeping row that categories, articles, products, links, files, colors and styles each
 * reach through a one-to-one navigation. It carries the owning company, a soft-delete flag with
 * who deleted and when, the publication state, sort Orders, creation and modification audit, and
 * an optional view counter. CompanyId is nullable, so an item may belong to no company.
 */
using System;

namespace CALVARA.Entity
{
    public partial class Item
    {
        public int Id { get; set; }
        public int? CompanyId { get; set; }
        public bool HasDeleted { get; set; }
        public bool IsPublished { get; set; }
        public int Orders { get; set; }
        public string CreateByUser { get; set; }
        public DateTime CreateDate { get; set; }
        public string ModifyByUser { get; set; }
        public DateTime? ModifyDate { get; set; }
        public string DeleteByUser { get; set; }
        public DateTime? DeleteDate { get; set; }
        public virtual Category Category { get; set; }
        public virtual Article Article { get; set; }
        public virtual Product Product { get; set; }
        public virtual Link Link { get; set; }
        public virtual File File { get; set; }
        public virtual Color Color { get; set; }
        public virtual Style Style { get; set; }
        public virtual ItemView ItemView { get; set; }
    }
}
