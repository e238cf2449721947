/*
 * Repository for categories that also walks the category tree. GetAllChildId reads the Id and
 * ParentId of one company's categories in a single query, then finds every descendant of a parent
 * in memory, breadth-first. Children come first, then grandchildren, and so on.
 */
using System.Collections.Generic;
using System.Linq;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.DataAccessLayer
{
    public interface ICategoryDAL : IRepository<Category>
    {
        List<int> GetAllChildId(int? parentId, int companyId);
    }

    public class CategoryDAL : RepositoryBase<Category>, ICategoryDAL
    {
        public CategoryDAL(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
            : base(databaseFactory)
        {
        }

        /// <summary>
        /// Lấy id mọi nhóm con cháu của parentId trong company; parentId null thì trả về null (không lọc)
        /// </summary>
        public List<int> GetAllChildId(int? parentId, int companyId)
        {
            if (!parentId.HasValue) return null;

            // Only categories whose Item belongs to companyId are loaded, so a descendant filed
            // under another company is never reached. A parentId outside the company simply finds
            // no children and yields an empty list, not null.
            var categories = Dbset.Where(e => e.Item.CompanyId == companyId).Select(e => new { e.Id, e.ParentId }).ToList();
            var result = new List<int>();
            var parents = new Queue<int>();
            parents.Enqueue(parentId.Value);
            while (parents.Count > 0)
            {
                var id = parents.Dequeue();
                // The result check skips ids already found and the root check skips parentId
                // itself, so a loop in ParentId data ends. For example, with 2 under 1, 3 under 2
                // and 1 under 3, parentId 1 gives [2, 3].
                foreach (var child in categories.Where(e => e.ParentId == id && !result.Contains(e.Id) && e.Id != parentId))
                {
                    result.Add(child.Id);
                    parents.Enqueue(child.Id);
                }
            }
            // Example: with 2 and 3 under 1 and 4 under 2, parentId 1 returns [2, 3, 4].
            return result;
        }
    }
}
