/*
 * Repository for Module rows, keyed by ModuleName. Their ModuleParam children use that name as
 * their foreign key.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface IModuleDAL : IRepository<Module>
    {
    }

    public class ModuleDAL : RepositoryBase<Module>, IModuleDAL
    {
        public ModuleDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
