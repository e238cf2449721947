/*
 * Maps a friendly SEOURL to the internal URL it stands for, per company, with a title and meta
 * tags. RefItem holds the Id of the item the link was made for, or null, and creation and
 * modification are audited.
 */
using System;

namespace CALVARA.Entity
{
    public partial class SEO
    {
        public int Id { get; set; }
        public int CompanyId { get; set; }
        public int? RefItem { get; set; }
        public string SEOURL { get; set; }
        public string URL { get; set; }
        public string Title { get; set; }
        public string MetaKeyWork { get; set; }
        public string MetaDescription { get; set; }
        public string CreateByUser { get; set; }
        public DateTime CreateDate { get; set; }
        public string ModifyByUser { get; set; }
        public DateTime? ModifyDate { get; set; }
    }
}
