/*
 * Gives data providers a shared base that owns a unit of work over VITselneriaITEntities and wraps
 * beginning, committing and rolling back a transaction. A provider is built either from an
 * existing unit of work, reusing its factory, or from a connection string, which creates a new
 * factory and unit of work. The usual order is BeginWork, then changes through DatabaseFactory,
 * then SaveChanges, with RollBack on failure. CatchError rolls back and rethrows. SaveChanges can
 * first enforce a trial item limit per company and clear that company's cache, then turns commit
 * failures into logged ProviderException errors.
 */
using log4net;
using System;
using System.Configuration;
using System.Linq;
using CALVARA.DataAccessLayer;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Library;
using CALVARA.Library.Web;
using CALVARA.Library.SettingsManager;

namespace CALVARA.Provider
{
    public abstract class ProviderBase
    {
        private readonly IUnitOfWork _unitOfWork;
        protected static readonly ILog log = LogManager.GetLogger(typeof(ProviderBase));
        /// <summary>
        /// Null until a non-empty string is passed to the string constructor, so the getter reads
        /// the config entry in every other case.
        /// </summary>
        private string _connectionString;
        private string ConnectionString
        {
            // With no connection string given, this falls back to the "CALVARAConnectionString"
            // entry in the config file.
            get { return _connectionString ?? ConfigurationManager.ConnectionStrings["CALVARAConnectionString"].ConnectionString; }
            set { _connectionString = value; }
        }

        protected IDatabaseFactory<VITselneriaITEntities> DatabaseFactory { get; private set; }


        protected ProviderBase(IUnitOfWork unitOfWork)
        {
            // The "as" cast gives null when the factory is not for VITselneriaITEntities. The unit
            // of work is still kept.
            DatabaseFactory = unitOfWork.DatabaseFactory as IDatabaseFactory<VITselneriaITEntities>;
            _unitOfWork = unitOfWork;
        }

        protected ProviderBase(string connectionString)
        {
            // An empty string is treated like null, so "" also ends up using the config connection
            // string.
            if (!string.IsNullOrEmpty(connectionString))
            {
                ConnectionString = connectionString;
            }
            DatabaseFactory = new DatabaseFactory<VITselneriaITEntities>(ConnectionString);
            _unitOfWork = new UnitOfWork(DatabaseFactory);
        }

        ~ProviderBase()
        {
            DisposeCore();
        }

        /// <summary>
        /// The cast picks the string overload over the IUnitOfWork one; passing null makes the
        /// config connection string be used.
        /// </summary>
        protected ProviderBase() : this((string)null) { }

        protected void DisposeCore()
        {
            _unitOfWork.Dispose();
        }
        protected void LogInfo(Exception ex)
        {
            Logger.LogInfo(ex);
        }
        /// <summary>
        /// Never returns normally: it rolls back the current transaction and rethrows ex, so no
        /// bool is ever produced.
        /// </summary>
        protected bool CatchError(Exception ex)
        {
            RollBack();
            throw ex;
        }
        /// <summary>
        /// Lay Unit Of WorkU
        /// </summary>
        public IUnitOfWork UnitOfWork
        {
            get { return _unitOfWork; }
        }
        /// <summary>
        /// Bat dau thiet lap cau hinh cua MetaDataTransaction
        /// </summary>
        public void BeginWork()
        {
            _unitOfWork.BeginTransaction();
        }

        /// <summary>
        /// Xac nhan viec thay doi du lieu. khong nen su dung truc tiep ham nay
        /// </summary>
        public void SaveChanges(int companyId = 0, bool checkTryUsing = true, bool clearCacheProvider = true)
        {
            // The trial check and the cache clearing run only for a positive companyId. Both
            // happen before the commit, so an exception from the limit check leaves the changes
            // uncommitted.
            if (companyId > 0)
            {
                // Check trial usage limits
                if (checkTryUsing) CheckTryUsingBeforeSave(companyId);

                // Clear cache varies by company
                if (clearCacheProvider) new URL().ClearCache(Constants.AllDataCache + companyId);
            }

            try
            {
                _unitOfWork.Commit();
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
                // Each entity's errors are logged separately; the exception carries the errors of every entity.
                string errorMessage = string.Empty, allErrors = string.Empty;
                foreach (System.Data.Entity.Validation.DbEntityValidationResult validationError in ex.EntityValidationErrors)
                {

                    errorMessage = string.Format("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:", validationError.Entry.Entity.GetType().Name, validationError.Entry.State);
                    foreach (System.Data.Entity.Validation.DbValidationError error in validationError.ValidationErrors)
                    {
                        errorMessage += string.Format("- Property: \"{0}\", Error: \"{1}\"", error.PropertyName, error.ErrorMessage);
                    }

                    log.Error(errorMessage);
                    allErrors += errorMessage;
                }

                // This ProviderException is not caught by the general handler below, since catch
                // clauses of one try do not catch exceptions thrown by each other.
                throw new ProviderException(allErrors);
            }
            catch (Exception ex)
            {
                log.Error("Exception: " + ex.Message);
                log.Error("InnerException: " + (ex.InnerException != null ? ex.InnerException.Message : string.Empty));
                log.Error("StackTrace: " + ex.StackTrace);
                // Only the message goes into the ProviderException; the inner exception message
                // and the stack trace reach only the log.
                throw new ProviderException(ex.Message);
            }

        }

        /// <summary>
        /// Huy bo thay doi du lieu
        /// </summary>
        public void RollBack()
        {
            _unitOfWork.RollBackTransaction();
        }

        /// <summary>
        /// Kiểm tra bảng item có đụng ngưỡng giới hạn bài viết của mỗi company hay không
        /// </summary>
        /// <param name="companyId"></param>
        public void CheckTryUsingBeforeSave(int companyId)
        {
            var itemDAO = new ItemDAL(DatabaseFactory);
            var webconfigDAL = new WebConfigDAL(DatabaseFactory);
            var maxItem = AppSettings.MaxItem;
            var freeday = AppSettings.FreeDay;
            // Only the first WebConfig row for the company is used; when there is none, no limit
            // is enforced.
            var validateWeb = webconfigDAL.GetAll().Where(o => o.CompanyId == companyId).Select(o => new
            {
                o.CreateDate,
                o.RegisDate,
                o.ExperDate,
                o.Keys
            }).FirstOrDefault();

            if (validateWeb != null)
            {
                // A company counts as on trial when it lacks an expiry date, a registration date
                // or a key.
                if (!validateWeb.ExperDate.HasValue || !validateWeb.RegisDate.HasValue || string.IsNullOrEmpty(validateWeb.Keys))
                {
                    // Whole days since creation. With FreeDay 30, a row created 29 days ago gives
                    // 29 < 30 and the limit applies; at 30 days the check is skipped and no limit
                    // applies.
                    if ((DateTime.Now.Date - validateWeb.CreateDate.Date).Days < freeday)
                    {
                        var totalItem = itemDAO.GetAll().Count(e => e.CompanyId == companyId && e.IsPublished && !e.HasDeleted);

                        // Counts the items already stored, not the ones in this save. With MaxItem
                        // 10, 11 published undeleted items throw, while 10 pass.
                        if (totalItem > maxItem)
                        {
                            log.Warn(string.Format("Vượt quá giới hạn tối đa:"));
                            log.Warn(string.Format("Company: {0}", companyId));
                            log.Warn(string.Format("Max: {0}", maxItem));
                            throw new ProviderException(string.Format("Bạn chỉ được lưu tối đa {0} Item trong quát trình dùng thử, vui lòng đăng ký để sử dụng hết chức năng", maxItem));

                        }
                    }
                }
            }
        }

        public enum Order
        {
            Up,
            Down
        };

    }
}
