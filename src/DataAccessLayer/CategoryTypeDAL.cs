/*
 * Repository for CategoryType rows. ICategoryTypeDAL adds nothing to IRepository, so every
 * operation comes from RepositoryBase over the factory's context.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface ICategoryTypeDAL : IRepository<CategoryType>
    {
    }

    public class CategoryTypeDAL : RepositoryBase<CategoryType>, ICategoryTypeDAL
    {
        public CategoryTypeDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
