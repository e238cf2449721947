/*
 * DatabaseFactory creates the context on the first Get and returns that same instance afterwards.
 * As a result, repositories and the UnitOfWork built on one factory share one change tracker.
 * UnitOfWork drives that context in a fixed order: BeginTransaction, then repository changes, then
 * either Commit to save and commit or RollBackTransaction to discard. Disposing the UnitOfWork
 * disposes the factory and with it the shared context.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using CALVARA.DataAccessLayer.Data;

namespace CALVARA.DataHelper.LinqHelper.Infrastructure
{
    public interface IDatabaseFactory<T> : IDisposable where T : DbContext
    {
        T Get();
    }

    /// <summary>
    /// Tạo một DbContext cho mỗi factory, dùng chung cho mọi DAL của provider
    /// </summary>
    public class DatabaseFactory<T> : IDatabaseFactory<T> where T : DbContext
    {
        private readonly string _connectionString;
        /// <summary>
        /// Stays null until the first Get. After that it is reused for the factory's whole life.
        /// </summary>
        private T _dataContext;

        public DatabaseFactory(string connectionString)
        {
            _connectionString = connectionString;
        }

        public T Get()
        {
            // T must have a public constructor taking a single string, or CreateInstance throws on
            // the first Get.
            return _dataContext ?? (_dataContext = (T)Activator.CreateInstance(typeof(T), _connectionString));
        }

        public void Dispose()
        {
            if (_dataContext != null) _dataContext.Dispose();
        }
    }

    public interface IUnitOfWork : IDisposable
    {
        object DatabaseFactory { get; }
        void BeginTransaction();
        void Commit();
        void RollBackTransaction();
    }

    public class UnitOfWork : IUnitOfWork
    {
        private readonly IDatabaseFactory<VITselneriaITEntities> _databaseFactory;
        private IDbContextTransaction _transaction;

        public UnitOfWork(IDatabaseFactory<VITselneriaITEntities> databaseFactory)
        {
            _databaseFactory = databaseFactory;
        }

        public object DatabaseFactory
        {
            get { return _databaseFactory; }
        }

        /// <summary>
        /// Mở transaction, các lần lưu sau thuộc về nó cho đến Commit hoặc RollBack
        /// </summary>
        public void BeginTransaction()
        {
            // A second call while a transaction is already open does nothing, so nested callers
            // join the existing transaction.
            if (_transaction == null) _transaction = _databaseFactory.Get().Database.BeginTransaction();
        }

        public void Commit()
        {
            // SaveChanges runs even when no transaction is open. If it throws, _transaction is
            // left open, and RollBackTransaction is the step that closes it.
            _databaseFactory.Get().SaveChanges();
            if (_transaction != null)
            {
                _transaction.Commit();
                _transaction.Dispose();
                _transaction = null;
            }
        }

        /// <summary>
        /// Hủy transaction đang mở và bỏ các thay đổi chưa lưu
        /// </summary>
        public void RollBackTransaction()
        {
            if (_transaction != null)
            {
                _transaction.Rollback();
                _transaction.Dispose();
                _transaction = null;
            }
            // Clearing the tracker detaches every tracked entity, so pending edits cannot reach a
            // later Commit. This happens even when no transaction was open.
            _databaseFactory.Get().ChangeTracker.Clear();
        }

        public void Dispose()
        {
            // Disposing here disposes the shared factory and its context, which leaves every
            // repository built on that factory unusable.
            _databaseFactory.Dispose();
        }
    }
}
