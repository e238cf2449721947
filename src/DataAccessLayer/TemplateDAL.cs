/*
 * Repository for Template rows, keyed by TemplateName. Skins, positions, components and modules
 * all refer to a template by that name.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface ITemplateDAL : IRepository<Template>
    {
    }

    public class TemplateDAL : RepositoryBase<Template>, ITemplateDAL
    {
        public TemplateDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
