using System;
using System.Linq;
using System.Linq.Expressions;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using Microsoft.EntityFrameworkCore;

namespace CALVARA.DataAccessLayer
{
    /// <summary>
    /// Các hàm truy xuất dùng chung của mọi DAL
    /// </summary>
    public interface IRepository<T> where T : class
    {
        IQueryable<T> GetAll();
        IQueryable<T> GetMany(Expression<Func<T, bool>> where);
        T Get(Expression<Func<T, bool>> where);
        T GetById(long id);
        T GetById(string id);
        void Add(T entity);
        void Update(T entity);
        void Delete(T entity);
        void Delete(Expression<Func<T, bool>> where);
    }

    public abstract class RepositoryBase<T> : IRepository<T> where T : class
    {
        protected readonly VITselneriaITEntities DataContext;
        protected readonly DbSet<T> Dbset;

        protected RepositoryBase(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
        {
            DataContext = databaseFactory.Get();
            Dbset = DataContext.Set<T>();
        }

        public virtual IQueryable<T> GetAll()
        {
            return Dbset;
        }

        public virtual IQueryable<T> GetMany(Expression<Func<T, bool>> where)
        {
            return Dbset.Where(where);
        }

        /// <summary>
        /// Lấy dòng đầu tiên thỏa điều kiện, không có thì trả về null
        /// </summary>
        public virtual T Get(Expression<Func<T, bool>> where)
        {
            return Dbset.Where(where).FirstOrDefault();
        }

        public virtual T GetById(long id)
        {
            return FindByKey(id);
        }

        public virtual T GetById(string id)
        {
            return FindByKey(id);
        }

        public virtual void Add(T entity)
        {
            Dbset.Add(entity);
        }

        /// <summary>
        /// Chỉ đánh dấu chính đối tượng này là đã sửa, các đối tượng con mới thêm vẫn giữ trạng thái thêm mới
        /// </summary>
        public virtual void Update(T entity)
        {
            var entry = DataContext.Entry(entity);
            if (entry.State != EntityState.Added) entry.State = EntityState.Modified;
        }

        public virtual void Delete(T entity)
        {
            Dbset.Remove(entity);
        }

        public virtual void Delete(Expression<Func<T, bool>> where)
        {
            foreach (var entity in Dbset.Where(where).ToList())
            {
                Dbset.Remove(entity);
            }
        }

        private T FindByKey(object id)
        {
            // Khóa chính có thể là int hoặc chuỗi: đổi id về đúng kiểu trước khi tìm
            var keyType = DataContext.Model.FindEntityType(typeof(T)).FindPrimaryKey().Properties[0].ClrType;
            return Dbset.Find(Convert.ChangeType(id, keyType));
        }
    }
}
