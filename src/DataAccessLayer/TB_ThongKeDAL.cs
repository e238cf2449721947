/*
 * Repository for TB_ThongKe rows. ITB_ThongKeDAL adds nothing, so callers get only the generic
 * operations RepositoryBase builds on the factory's context.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface ITB_ThongKeDAL : IRepository<TB_ThongKe>
    {
    }

    public class TB_ThongKeDAL : RepositoryBase<TB_ThongKe>, ITB_ThongKeDAL
    {
        public TB_ThongKeDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
