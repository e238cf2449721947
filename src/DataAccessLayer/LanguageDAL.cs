/*
 * Repository for Language rows, keyed by Id and CompanyId together. It has no interface, so
 * consumers take this concrete class.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public class LanguageDAL : RepositoryBase<Language>
    {
        public LanguageDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
