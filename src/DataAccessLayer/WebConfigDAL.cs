/*
 * Repository for WebConfig rows. The interface adds nothing, so all reads and writes go through
 * RepositoryBase on the factory's shared context.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface IWebConfigDAL : IRepository<WebConfig>
    {
    }

    public class WebConfigDAL : RepositoryBase<WebConfig>, IWebConfigDAL
    {
        public WebConfigDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
