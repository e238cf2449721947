/*
 * Repository for SEO rows. The interface adds nothing, so only the generic operations
 * RepositoryBase provides over the factory's context are available.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface ISEODAL : IRepository<SEO>
    {
    }

    public class SEODAL : RepositoryBase<SEO>, ISEODAL
    {
        public SEODAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
