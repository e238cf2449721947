/*
 * Repository for Product rows that adds one query loading each product together with its Item, the
 * row whose Id the product shares as its own key.
 */
using System.Collections.Generic;
using System.Linq;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;
using Microsoft.EntityFrameworkCore;

namespace CALVARA.DataAccessLayer
{
    public interface IProductDAL : IRepository<Product>
    {
        IQueryable<Product> GetAllIncludeItem();
    }

    public class ProductDAL : RepositoryBase<Product>, IProductDAL
    {
        public ProductDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }

        public IQueryable<Product> GetAllIncludeItem()
        {
            // Include fetches Item in the same SQL query instead of on first access through the
            // lazy-loading proxies. The result stays an unexecuted IQueryable that callers can
            // still filter or page.
            return Dbset.Include(e => e.Item);
        }
    }
}
