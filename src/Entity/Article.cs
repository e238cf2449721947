/*
 * Represents an article that belongs to a category through CategoryId. It shares Item bookkeeping
 * and has one ArticleLanguage row per translation.
 */
using System;
using System.Collections.Generic;

namespace CALVARA.Entity
{
    public partial class Article
    {
        public Article()
        {
            // The set starts empty rather than null, so translations can be added at once.
            ArticleLanguages = new HashSet<ArticleLanguage>();
        }

        public int Id { get; set; }
        public int CategoryId { get; set; }
        public string Image { get; set; }
        public string Tag { get; set; }
        public DateTime DisplayDate { get; set; }
        public virtual Item Item { get; set; }
        public virtual ICollection<ArticleLanguage> ArticleLanguages { get; set; }
    }
}
