/*
 * Repository for per-language category rows. It adds one query that loads each row's Category,
 * that category's Item and the Item's ItemView together.
 */
using System.Collections.Generic;
using System.Linq;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;
using Microsoft.EntityFrameworkCore;

namespace CALVARA.DataAccessLayer
{
    public interface ICategoryLanguageDAL : IRepository<CategoryLanguage>
    {
        IQueryable<CategoryLanguage> GetAllIncludeItem();
    }

    public class CategoryLanguageDAL : RepositoryBase<CategoryLanguage>, ICategoryLanguageDAL
    {
        public CategoryLanguageDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }

        public IQueryable<CategoryLanguage> GetAllIncludeItem()
        {
            // The ThenInclude chain follows a single path, CategoryLanguage to Category to Item to
            // ItemView, all in one SQL query rather than through lazy loads.
            return Dbset.Include(e => e.Category).ThenInclude(e => e.Item).ThenInclude(e => e.ItemView);
        }
    }
}
