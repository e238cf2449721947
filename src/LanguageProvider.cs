/*
 * Manages which languages each company uses. It reads and writes per-company language rows through
 * LanguageDAL. It reports every known language type with its usage, its default flag and a link to
 * its XML file, and it stores uploaded language XML files on disk and sends them over FTP. Queries
 * filter by CompanyId, and the ordered ones put the default language first and then sort by Id.
 * Write methods queue adds and deletes on the DAL and then call SaveChanges(companyId) once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using CALVARA.DataAccessLayer;
using CALVARA.DataHelper;
using CALVARA.DataSource;
using CALVARA.DataTransferObjects.Admin.Config;
using CALVARA.Entity;
using CALVARA.Library;
using CALVARA.Library.FileHelpers;
using CALVARA.Library.Web;
using SettingsManager = CALVARA.Library.SettingsManager;
using File = System.IO.File;

namespace CALVARA.Provider
{
    /// <summary>
    /// Language Provider
    /// </summary>
    public class LanguageProvider : ProviderBase
    {
        private readonly String _baseDir;
        private readonly LanguageDAL _languageDAL;
        private readonly String _domainStore;

        #region Init

        /// <summary>
        /// Khởi tạo Language Provider
        /// </summary>
        public LanguageProvider(string connectionString = "")
            : base(connectionString)
        {
            _languageDAL = new LanguageDAL(DatabaseFactory);
            // Backslashes become forward slashes so that the physical paths built by PhysicalPath
            // use one separator style throughout.
            _baseDir = AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/");
            _domainStore = SettingsManager.AppSettings.DomainStore;
        }

        #endregion Init

        #region Method

        public List<LanguageDto> GetAllByCompany(int companyId)
        {
            // Only Id is projected here; Name is filled in by the loop below.
            var query = _languageDAL.GetAll().Where(language => language.CompanyId == companyId).OrderByDescending(l => l.IsDefault).ThenBy(l => l.Id).Select(o => new LanguageDto()
            {
                Id = o.Id
            });
            var result = query.ToList();
            foreach (var language in result)
            {
                // A new LanguageHelper looks up each language's display text by its Id; when the
                // lookup is empty, Name falls back to the Id itself.
                var text = new LanguageHelper()[language.Id];
                language.Name = string.IsNullOrEmpty(text)
                    ? language.Id
                    : text;
            }
            return result;
        }

        /// <summary>
        /// Lấy danh sách ngôn ngữ của công ty
        /// </summary>
        public IList<string> GetLanguageByCompany(int companyId)
        {
            var query = _languageDAL.GetAll().Where(language => language.CompanyId == companyId).OrderByDescending(l => l.IsDefault).ThenBy(l => l.Id).Select(o => o.Id);
            return query.ToList();
        }

        /// <summary>
        /// Lấy danh sách language theo company
        /// </summary>
        public IList<LanguageConfigDto> GetUsingLanguageByCompany(int companyId)
        {
            // The query is not materialized here, so each FirstOrDefault below evaluates it again.
            var data = _languageDAL.GetAll().Where(language => language.CompanyId == companyId).Select(o => new { o.Id, o.IsDefault });

            var pathFile = string.Format(SettingsManager.AppSettings.LanguagePath, companyId);
            var result = new List<LanguageConfigDto>();
            // The result has exactly one entry per known language type, including types the
            // company does not use; company rows whose Id matches no language type do not appear.
            foreach (var language in DataSource.DataSource.LanguageTypeCollection)
            {
                var item = new LanguageConfigDto { Id = language.Name };
                var usingLanguage = data.FirstOrDefault(e => e.Id == language.Name);
                if (usingLanguage != null)
                {
                    item.Using = true;
                    item.Default = usingLanguage.IsDefault;
                }
                else
                {
                    item.Using = false;
                    item.Default = false;
                }

                var file = language.Name + ".xml";
                // LinkXML is set only when the company's XML file exists on disk; otherwise it
                // keeps its default value.
                if (File.Exists(PhysicalPath(pathFile, file)))
                    item.LinkXML = VirtualPath(pathFile, file);

                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Lưu danh sách ngôn ngữ của company
        /// </summary>
        /// <param name="languages">danh sách key ngôn ngữ</param>
        /// <param name="languageDefault">ngôn ngữ mặc định</param>
        public void Save(IList<string> languages, IDictionary<string, Byte[]> files, string languageDefault, string userModify, int companyId)
        {
            try
            {
                // The query is deferred, so it is evaluated again at each of its uses below.
                var current = _languageDAL.GetAll().Where(language => language.CompanyId == companyId);
                // Stored rows whose Id is missing from the requested list are queued for deletion.
                var deleted = current.Where(e => !languages.Contains(e.Id)).ToList();
                foreach (var item in deleted)
                {
                    _languageDAL.Delete(item);
                }
                // Rows already stored keep their creator and creation date; only their IsDefault follows languageDefault.
                foreach (var item in current.Where(e => languages.Contains(e.Id)).ToList())
                    item.IsDefault = languageDefault == item.Id;
                // The list is narrowed to ids with no stored row, so only those get new rows. For
                // example, if en and vi are stored and vi and fr are requested, en is deleted,
                // vi's IsDefault is updated and fr is added.
                languages = languages.Where(e => !current.Any(o => o.Id == e)).ToList();
                foreach (var item in languages)
                {
                    var language = new Language
                    {
                        Id = item,
                        IsDefault = languageDefault == item,
                        CompanyId = companyId,
                        CreateByUser = userModify,
                        CreateDate = DateTime.Now
                    };
                    _languageDAL.Add(language);
                }

                var pathFile = string.Format(SettingsManager.AppSettings.LanguagePath, companyId);
                // The company folder is created before any file is written into it.
                IOStream.CreateFolder(PhysicalPath(pathFile, string.Empty));

                foreach (var item in files)
                {
                    // A key containing a directory part, such as sub/en, or "." or "..", is
                    // skipped, so files are only written directly inside the company folder.
                    if (!IsPlainFileName(item.Key))
                        continue;
                    var file = PhysicalPath(pathFile, item.Key + ".xml");
                    // A null or empty byte array writes nothing, so any existing file is left as
                    // it is.
                    if (item.Value != null && item.Value.Length > 0)
                    {
                        IOStream.SaveByteArrayToFile(file, item.Value);
                        var ftp = new FTPHelper();
                        // The locally saved file is then uploaded to the same relative folder.
                        ftp.Upload(file, pathFile);
                    }
                }

                // All queued deletes, updates and adds are committed in one call; any failure is
                // rethrown as a ProviderException carrying only the message.
                SaveChanges(companyId);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }

        /// <summary>
        /// Xoa du lieu
        /// </summary>
        /// <param name="id">khoa chinh</param>
        public bool Delete(string id, string userModify, int companyId)
        {
            try
            {
                // Matching on both id and company leaves another company's row with the same id
                // untouched. An unknown id still saves and returns true.
                var model = _languageDAL.Get(o => o.Id == id && o.CompanyId == companyId);
                if (model != null)
                {
                    _languageDAL.Delete(model);
                }
                SaveChanges(companyId);
                return true;
            }
            catch (Exception)
            {
                // Any failure is reported as false instead of being thrown.
                return false;
            }
        }

        /// <summary>
        /// Thực hiện xóa nhiều item
        /// </summary>
        /// <param name="check">danh sách ids</param>
        public void DeleteList(string[] check, string username, int companyId)
        {
            try
            {
                // Each id is looked up separately and unknown ids are ignored; all deletes are
                // committed together afterwards.
                foreach (var item in check)
                {
                    var model = _languageDAL.Get(o => o.Id == item && o.CompanyId == companyId);
                    if (model != null)
                    {
                        _languageDAL.Delete(model);
                    }
                }
                SaveChanges(companyId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private static bool IsPlainFileName(string name)
        {
            // For example, "en" passes, but "sub/en" fails because Path.GetFileName returns "en".
            return !string.IsNullOrEmpty(name) && name != "." && name != ".." && Path.GetFileName(name) == name;
        }

        private string PhysicalPath(string folderPath, string fileName)
        {
            // The parts are joined with no separator inserted, so an empty fileName gives the
            // folder path itself, as used when creating the folder.
            return string.Format(@"{0}{1}{2}", _baseDir, folderPath, fileName);
        }
        private string VirtualPath(string folderPath, string fileName)
        {
            // An empty fileName gives an empty string instead of a bare folder URL.
            return String.IsNullOrEmpty(fileName) ? String.Empty : string.Format(@"{0}{1}{2}", _domainStore, folderPath, fileName);
        }

        #endregion Method
    }
}
