/*
 * Repository for module configurations. It adds one query that loads each configuration's Item,
 * its language rows and its parameter rows together.
 */
using System.Collections.Generic;
using System.Linq;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;
using Microsoft.EntityFrameworkCore;

namespace CALVARA.DataAccessLayer
{
    public interface IModuleConfigDAL : IRepository<ModuleConfig>
    {
        IQueryable<ModuleConfig> GetAllInclude();
    }

    public class ModuleConfigDAL : RepositoryBase<ModuleConfig>, IModuleConfigDAL
    {
        public ModuleConfigDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }

        public IQueryable<ModuleConfig> GetAllInclude()
        {
            // These are three Includes at the same level. By default both collections are joined
            // into one query, so each configuration comes back as one row per language and
            // parameter pair before EF Core folds the rows into the two collections.
            return Dbset.Include(e => e.Item).Include(e => e.ModuleConfigLanguages).Include(e => e.ModuleConfigParams);
        }
    }
}
