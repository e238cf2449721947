/*
 * Reads and updates a company's web configuration record. It turns stored file names into public
 * URLs and saves uploaded icon, background and sitemap files under the application's base
 * directory. Reads go through the web-config data layer filtered by company id and are projected
 * into DTOs. Their file names then pass through VirtualPath, which prefixes the domain store
 * setting, while file writes use PhysicalPath, which prefixes the base directory. Update edits the
 * entity, checks license keys against every domain of the company, writes files, optionally builds
 * and uploads a sitemap, and calls SaveChanges last, so any exception thrown earlier skips it.
 */
using System.Linq;
using CALVARA.DataAccessLayer;
using CALVARA.DataTransferObjects;
using CALVARA.DataTransferObjects.Admin.Config;
using CALVARA.Entity;
using CALVARA.Library;
using CALVARA.Library.FileHelpers;
using CALVARA.Library.Web;
using System.Collections.Generic;
using System;
using System.IO;
using SettingsManager = CALVARA.Library.SettingsManager;
using Ultility = CALVARA.Library.Ultility;
using Microsoft.EntityFrameworkCore;

namespace CALVARA.Provider
{
    public class WebConfigProvider : ProviderBase
    {
        readonly IWebConfigDAL _webConfigDAL;
        readonly ICompanyDomainDAL _companyDomainDAL;
        readonly string _baseDir;
        readonly string _domainStore;
        readonly string _iconPath;
        readonly string _backgroundPath;

        public WebConfigProvider(string connectionString = "")
            : base(connectionString)
        {
            _webConfigDAL = new WebConfigDAL(DatabaseFactory);
            _companyDomainDAL = new CompanyDomainDAL(DatabaseFactory);
            // Backslashes become forward slashes so the base directory joins cleanly with the
            // slash-style folder settings in PhysicalPath.
            _baseDir = AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/");
            // These settings are read once per provider. The icon and background paths are format
            // strings whose {0} receives the company id.
            _domainStore = SettingsManager.AppSettings.DomainStore;
            _iconPath = SettingsManager.AppSettings.IconWebPath;
            _backgroundPath = SettingsManager.AppSettings.ImageBackgroundPath;
        }

        #region [ Agent ]

        public AgentConfigDto GetConnection()
        {
            var dto = new AgentConfigDto();
            dto.FreeDay = SettingsManager.AppSettings.FreeDay;
            // Id carries the live database connection string passed through Ultility.EnCode
            // together with FreeDay.
            dto.Id = Ultility.EnCode(DatabaseFactory.Get().Database.GetDbConnection().ConnectionString, dto.FreeDay);
            return dto;
        }

        #endregion

        #region [ Company ]

        /// <summary>
        /// Returns every config row of the company, or an empty list when it has none. File names
        /// here stay raw, not turned into URLs.
        /// </summary>
        public IList<WebConfigInfoDto> GetAll(int companyId)
        {
            var query = _webConfigDAL.GetAll().Where(config => config.CompanyId == companyId)
                .Select(config => new WebConfigInfoDto()
                {
                    Id = config.Id,
                    Icon = config.WebIcon,
                    GiaoDien = config.PreTemplate,
                    CauHinhTheo = config.TemplateConfigBy,
                    NgayTao = config.CreateDate,
                    NgayDangKy = config.RegisDate,
                    NgayHetHan = config.ExperDate,
                    LinkTrangChu = config.LinkGoPublic,
                });
            var result = query.ToList();
            return result;
        }

        public WebConfigDetailDto GetByCompany(int companyId)
        {
            var query = _webConfigDAL.GetAll().Where(config => config.CompanyId == companyId)
               .Select(config => new WebConfigDetailDto()
               {
                   Id = config.Id,
                   WebIcon = config.WebIcon,
                   GoogleAnalitics = config.GoogleAnalytics,
                   AdminTemplate = config.AdminTemplate,
                   PreTemplate = config.PreTemplate,
                   Keys = config.Keys,
                   CreateDate = config.CreateDate,
                   ExperDate = config.ExperDate,
                   RegisDate = config.RegisDate,
                   TemplateConfigBy = config.TemplateConfigBy,
                   LinkGoPublic = config.LinkGoPublic,
                   Redirect = config.Redirect,
                   UseTrash = config.UseTrash,
                   Background = config.Background,
                   BackgroundPosition = config.BackgroundPosition,
                   BackgroundRepeat = config.BackgroundRepeat,
               });
            // Only one row is expected per company. If several match, whichever the query returns
            // first is used.
            var result = query.FirstOrDefault();
            if (result == null)
            {
                return null;
            }
            // Keys is normalised to an empty string so callers never receive null for it.
            if (result.Keys == null) result.Keys = string.Empty;
            // A background beginning with "#" is taken as a colour value, not a file, so no link
            // is built. For example, "#ffffff" leaves BackgroundLink unset, while "12.png" with a
            // path setting "bg/{0}/" and company 7 gives DomainStore + "bg/7/12.png".
            if (!string.IsNullOrEmpty(result.Background) && !result.Background.StartsWith("#") && !string.IsNullOrEmpty(_backgroundPath))
            {
                var folderPath = string.Format(_backgroundPath, companyId);
                result.BackgroundLink = VirtualPath(folderPath, result.Background);
            }
            if (!string.IsNullOrEmpty(_iconPath))
            {
                var folderPath = string.Format(_iconPath, companyId);
                // WebIcon is replaced by its URL. An empty icon name becomes an empty string
                // through VirtualPath.
                result.WebIcon = VirtualPath(folderPath, result.WebIcon);
            }
            return result;
        }

        public HeaderConfigDto GetHeaderConfigByCompany(int companyId)
        {
            var query = _webConfigDAL.GetAll().Where(config => config.CompanyId == companyId)
                .Select(config => new HeaderConfigDto()
                {
                    Favicon = config.WebIcon,
                    GoogleAnalytics = config.GoogleAnalytics
                });
            var result = query.FirstOrDefault();
            if (result != null)
            {
                var folderPath = string.Format(_iconPath, companyId);
                result.Favicon = VirtualPath(folderPath, result.Favicon);
                // Two tags with the same href are concatenated, one with rel "shortcut icon" and
                // one with rel "icon".
                result.FaviconFullTag = string.Format("<link href='{0}' rel='shortcut icon' type='image/x-icon' />", result.Favicon);
                result.FaviconFullTag += string.Format("<link href='{0}' rel='icon' type='image/ico' />", result.Favicon);
            }
            return result;
        }

        /// <summary>
        /// Returns null when the company has no config row.
        /// </summary>
        public string GetKeyByCompany(int companyId)
        {
            var query = _webConfigDAL.GetAll().Where(config => config.CompanyId == companyId).Select(config => config.Keys);
            var result = query.FirstOrDefault();
            return result;
        }

        public string GetTemplateConfigByByCompany(int companyId)
        {
            var query = _webConfigDAL.GetAll().Where(config => config.CompanyId == companyId).Select(config => config.TemplateConfigBy);
            var result = query.FirstOrDefault();
            return result;
        }

        public void Update(WebConfigDetailDto dto, string user, int companyId)
        {
            var entity = _webConfigDAL.GetById(dto.Id);
            if (entity == null)
            {
                return;
            }
            // The icon name is always derived from the company id, so each new upload overwrites
            // the previous favicon file.
            entity.WebIcon = entity.CompanyId + "-favicon.ico";
            entity.GoogleAnalytics = dto.GoogleAnalitics;
            entity.Background = dto.Background;
            entity.BackgroundPosition = dto.BackgroundPosition;
            entity.BackgroundRepeat = dto.BackgroundRepeat;
            entity.PreTemplate = dto.PreTemplate;
            entity.LinkGoPublic = dto.LinkGoPublic;
            entity.UseTrash = dto.UseTrash;
            entity.Redirect = dto.Redirect;
            entity.ModifyByUser = user;
            entity.ModifyDate = DateTime.Now;
            // Key handling runs only when the DTO supplies keys. Otherwise the stored keys and
            // dates are left as they are.
            if (!string.IsNullOrEmpty(dto.Keys))
            {
                // A first key registers from now for dto.Years. Later keys extend the existing
                // expiry instead, so an expiry one year away plus Years = 2 ends three years away.
                if (string.IsNullOrEmpty(entity.Keys))
                {
                    entity.RegisDate = DateTime.Now;
                    entity.ExperDate = DateTime.Now.AddYears(dto.Years);
                }
                else
                {
                    entity.ExperDate = entity.ExperDate.Value.AddYears(dto.Years);
                }
                if (entity.RegisDate.HasValue)
                {
                    // Keys are pipe-separated. Every company domain is checked against the whole
                    // list, and one failing domain throws before Keys is stored. A company with no
                    // domains accepts any keys.
                    var keys = dto.Keys.Split(new char[] { '|' }).ToList();
                    var domains = _companyDomainDAL.GetAll().Where(e => e.CompanyId == companyId).Select(e => e.Domain.ToLower()).ToList();
                    foreach (var domain in domains)
                    {
                        var isValid = MainCore.CheckKey(entity.ExperDate, entity.CreateDate, keys, domain);
                        if (!isValid)
                        {
                            throw new ProviderException("License không đúng");
                        }
                    }
                    entity.Keys = dto.Keys;
                }
            }
            // The entity is updated before any file is written. A failure while writing still
            // throws before SaveChanges.
            _webConfigDAL.Update(entity);
            if (!string.IsNullOrEmpty(_iconPath) && dto.ImageByte != null && dto.ImageByte.Length > 0)
            {
                var folderPath = string.Format(_iconPath, companyId);
                IOStream.CreateFolder(PhysicalPath(folderPath, ""));
                IOStream.SaveByteArrayToFile(PhysicalPath(folderPath, entity.WebIcon), dto.ImageByte);
            }
            if (!string.IsNullOrEmpty(_backgroundPath) && dto.BackgroundByte != null && dto.BackgroundByte.Length > 0)
            {
                var extension = dto.BackgroundExtension ?? string.Empty;
                // Characters invalid in file names, such as path separators, are rejected so the
                // extension cannot change the folder the background is written to.
                if (extension.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    throw new ProviderException("Invalid background file extension");
                }
                var folderPath = string.Format(_backgroundPath, companyId);
                IOStream.CreateFolder(PhysicalPath(folderPath, ""));
                // The background file is named from the config id plus the extension, for example
                // id 12 and ".png" give "12.png". This replaces any colour value stored earlier,
                // and the entity is updated again to record it.
                entity.Background = dto.Id + extension;
                _webConfigDAL.Update(entity);
                IOStream.SaveByteArrayToFile(PhysicalPath(folderPath, entity.Background), dto.BackgroundByte);
            }
            if (dto.AutoUpdateSiteMap)
            {
                // The public link is the site root the sitemap is built from, so it cannot be
                // blank.
                if (string.IsNullOrEmpty(entity.LinkGoPublic)) throw new ProviderException("Do not create site map, because Domain is blank");
                var siteFolder = string.Format(SettingsManager.AppSettings.FolderUpload, companyId);
                // The generated sitemap goes into the company's upload folder as
                // "<companyId>-sitemap.xml". It is then uploaded through FTPHelper.
                var sitePath = PhysicalPath(siteFolder, companyId + "-sitemap.xml");
                IOStream.CreateFolder(PhysicalPath(siteFolder, ""));
                var processor = new SiteMapProcess(entity.LinkGoPublic, sitePath, companyId);
                processor.CreateSiteMap();
                var ftp = new FTPHelper();
                ftp.Upload(sitePath);
            }
            else
            {
                if (dto.SiteMapByte != null && dto.SiteMapByte.Length > 0) // Save XML
                {
                    // With an empty folder the uploaded sitemap lands directly in the base
                    // directory, not in the upload folder used by the generated one.
                    var folderPath = "";
                    var fileName = companyId + "-sitemap.xml";
                    IOStream.SaveByteArrayToFile(PhysicalPath(folderPath, fileName), dto.SiteMapByte);
                }
            }
            // Commits the changes tracked during this call.
            SaveChanges();
        }

        #endregion

        #region [ Private ]

        string PhysicalPath(string folderPath, string fileName)
        {
            // Plain concatenation with no separators added, so the slashes must already be in the
            // parts. For example, base "C:/app/", folder "icons/7/" and file "7-favicon.ico" give
            // "C:/app/icons/7/7-favicon.ico".
            return string.Format("{0}{1}{2}", _baseDir, folderPath, fileName);
        }

        string VirtualPath(string folderPath, string fileName)
        {
            // An empty file name yields an empty string rather than a bare folder URL.
            return (string.IsNullOrEmpty(fileName)) ? string.Empty : string.Format("{0}{1}{2}", _domainStore, folderPath, fileName);
        }

        #endregion
    }
}
