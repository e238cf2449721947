/*
 * Repository for Component rows. They are keyed by ComponentName in the context, so lookups and
 * inserts go by name rather than by a numeric id.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface IComponentDAL : IRepository<Component>
    {
    }

    public class ComponentDAL : RepositoryBase<Component>, IComponentDAL
    {
        public ComponentDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
