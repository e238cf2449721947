/*
 * Repository for template modules, keyed by TemplateName and ModuleName. It adds one query that
 * also loads each module's parameters.
 */
using System.Collections.Generic;
using System.Linq;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;
using Microsoft.EntityFrameworkCore;

namespace CALVARA.DataAccessLayer
{
    public interface ITemplateModuleDAL : IRepository<TemplateModule>
    {
        IQueryable<TemplateModule> GetAllWithParam();
    }

    public class TemplateModuleDAL : RepositoryBase<TemplateModule>, ITemplateModuleDAL
    {
        public TemplateModuleDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }

        public IQueryable<TemplateModule> GetAllWithParam()
        {
            // TemplateModuleParams are matched on the composite key (TemplateName, ModuleName) and
            // loaded in the same query. Parameters belonging to another template that uses the
            // same module are therefore not mixed in.
            return Dbset.Include(e => e.TemplateModuleParams);
        }
    }
}
