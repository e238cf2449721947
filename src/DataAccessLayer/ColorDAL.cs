/*
 * Repository for colors that adds a query loading each color's styles through the ColorStyle join
 * table set up in the context.
 */
using System.Collections.Generic;
using System.Linq;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;
using Microsoft.EntityFrameworkCore;

namespace CALVARA.DataAccessLayer
{
    public interface IColorDAL : IRepository<Color>
    {
        IQueryable<Color> GetAllIncludeStyle();
    }

    public class ColorDAL : RepositoryBase<Color>, IColorDAL
    {
        public ColorDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }

        public IQueryable<Color> GetAllIncludeStyle()
        {
            // Styles are loaded eagerly in the same query. Style has no navigation back to Color,
            // so colors are the side to query from.
            return Dbset.Include(e => e.Styles);
        }
    }
}
