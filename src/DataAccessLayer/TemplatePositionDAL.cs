/*
 * Repository for TemplatePosition rows, keyed by TemplateName and PositionName together, so a
 * template cannot define the same position twice.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface ITemplatePositionDAL : IRepository<TemplatePosition>
    {
    }

    public class TemplatePositionDAL : RepositoryBase<TemplatePosition>, ITemplatePositionDAL
    {
        public TemplatePositionDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
