/*
 * Repository for TemplateComponent rows, which belong to a Template through TemplateName. The
 * context explicitly deletes a template's components when the Template is deleted.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface ITemplateComponentDAL : IRepository<TemplateComponent>
    {
    }

    public class TemplateComponentDAL : RepositoryBase<TemplateComponent>, ITemplateComponentDAL
    {
        public TemplateComponentDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
