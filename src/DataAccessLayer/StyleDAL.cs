/*
 * Repository for Style rows. Styles share their key with an Item and are linked to colors only
 * through the ColorStyle join table.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface IStyleDAL : IRepository<Style>
    {
    }

    public class StyleDAL : RepositoryBase<Style>, IStyleDAL
    {
        public StyleDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
