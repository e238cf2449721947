/*
 * Repository for Article rows that adds one query loading each article together with its Item, the
 * row whose Id the article shares as its own key.
 */
using System.Collections.Generic;
using System.Linq;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;
using Microsoft.EntityFrameworkCore;

namespace CALVARA.DataAccessLayer
{
    public interface IArticleDAL : IRepository<Article>
    {
        IQueryable<Article> GetAllIncludeItem();
    }

    public class ArticleDAL : RepositoryBase<Article>, IArticleDAL
    {
        public ArticleDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }

        public IQueryable<Article> GetAllIncludeItem()
        {
            // Include fetches Item in the same SQL query instead of on first access through the
            // lazy-loading proxies. The result is still an unexecuted IQueryable, so callers can
            // keep filtering or paging it.
            return Dbset.Include(e => e.Item);
        }
    }
}
