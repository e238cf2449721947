/*
 * Repository for TemplateSkin rows, keyed by TemplateName and SkinName together, so a skin name is
 * unique only within its template.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface ITemplateSkinDAL : IRepository<TemplateSkin>
    {
    }

    public class TemplateSkinDAL : RepositoryBase<TemplateSkin>, ITemplateSkinDAL
    {
        public TemplateSkinDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
