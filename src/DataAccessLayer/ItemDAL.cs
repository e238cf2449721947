/*
 * Repository for Item rows, the shared-key parent of articles, products, categories and other
 * content. Deleting an Item cascades to those rows.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface IItemDAL : IRepository<Item>
    {
    }

    public class ItemDAL : RepositoryBase<Item>, IItemDAL
    {
        public ItemDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
