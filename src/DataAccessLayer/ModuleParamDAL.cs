/*
 * Repository for ModuleParam rows, keyed by ModuleName and ParamName together, so one module
 * cannot hold two params with the same name.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface IModuleParamDAL : IRepository<ModuleParam>
    {
    }

    public class ModuleParamDAL : RepositoryBase<ModuleParam>, IModuleParamDAL
    {
        public ModuleParamDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
