/*
 * Represents a link in a category, with an avatar image, a Target and a URL. It shares Item
 * bookkeeping and has per-language titles.
 */
using System;
using System.Collections.Generic;

namespace CALVARA.Entity
{
    public partial class Link
    {
        public Link()
        {
            // Translations start empty rather than null.
            LinkLanguages = new HashSet<LinkLanguage>();
        }

        public int Id { get; set; }
        public int CategoryId { get; set; }
        public string ImageAvatar { get; set; }
        public string Target { get; set; }
        public string URL { get; set; }
        public virtual Item Item { get; set; }
        public virtual ICollection<LinkLanguage> LinkLanguages { get; set; }
    }
}
