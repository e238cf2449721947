/*
 * Repository for CompanyDomain rows, each tied to a Company through CompanyId. Only the generic
 * IRepository operations from RepositoryBase are offered.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface ICompanyDomainDAL : IRepository<CompanyDomain>
    {
    }

    public class CompanyDomainDAL : RepositoryBase<CompanyDomain>, ICompanyDomainDAL
    {
        public CompanyDomainDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
