/*
 * Holds one translation of an article: Title and Contents for an ArticleId and LanguageId pair.
 */
using System;

namespace CALVARA.Entity
{
    public partial class ArticleLanguage
    {
        public int ArticleId { get; set; }
        public string LanguageId { get; set; }
        public string Title { get; set; }
        public string Contents { get; set; }
    }
}
