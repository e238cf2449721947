/*
 * Repository for Company rows. Company ids are not generated by the database, so an inserted
 * Company must already carry its own Id.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface ICompanyDAL : IRepository<Company>
    {
    }

    public class CompanyDAL : RepositoryBase<Company>, ICompanyDAL
    {
        public CompanyDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
