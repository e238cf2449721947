/*
 * Repository for BanIP rows, keyed by the IP string. It has no interface, so consumers depend on
 * this concrete class.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public class BanIPDAL : RepositoryBase<BanIP>
    {
        public BanIPDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
