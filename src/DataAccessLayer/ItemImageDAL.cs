/*
 * Repository for ItemImage rows, linked to an Item through ItemId with no navigation in either
 * direction. Deleting the Item deletes its images.
 */
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface IItemImageDAL : IRepository<ItemImage>
    {
    }

    public class ItemImageDAL : RepositoryBase<ItemImage>, IItemImageDAL
    {
        public ItemImageDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
