/*
 * Repository for CompanyTemplate rows, which belong to a Company through CompanyId. The interface
 * adds nothing, so callers get only what RepositoryBase supplies.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface ICompanyTemplateDAL : IRepository<CompanyTemplate>
    {
    }

    public class CompanyTemplateDAL : RepositoryBase<CompanyTemplate>, ICompanyTemplateDAL
    {
        public CompanyTemplateDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
