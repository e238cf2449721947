/*
 * Repository for SupportOnline rows. Each row's Id is also the key of its Item, and the row
 * belongs to a Category through CategoryId.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface ISupportOnlineDAL : IRepository<SupportOnline>
    {
    }

    public class SupportOnlineDAL : RepositoryBase<SupportOnline>, ISupportOnlineDAL
    {
        public SupportOnlineDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
