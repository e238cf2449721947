/*
 * Serves template listings for the admin side. The constructor builds one data-access object per
 * table over the shared DatabaseFactory from the base class and reads the image path settings. The
 * listing methods query templates and project them into TemplateDto rows with child counts, then
 * page them. They then fill in a component count and a thumbnail image path for each row. GetAll
 * and GetPublics differ only in their filter, and both return the row count before paging through
 * an out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVARA.DataAccessLayer;
using CALVARA.DataTransferObjects.Admin.template;
using CALVARA.Entity;


namespace CALVARA.Provider
{
    public partial class TemplateProvider : ProviderBase
    {
        #region --- field ---

        /// <summary>
        /// Every data-access field is created in the constructor over the same DatabaseFactory and
        /// is readonly afterwards.
        /// </summary>
        private readonly ITemplateDAL _templateDAL;
        private readonly ITemplateSkinDAL _templateSkinDAL;
        private readonly ITemplatePositionDAL _templatePositionDAL;
        private readonly ICompanyTemplateDAL _companyTemplateDAL;
        private readonly ITemplateComponentDAL _templateComponentDAL;
        private readonly ITemplateModuleDAL _templateModuleDAL;
        private readonly ICompanyDAL _companyDAL;
        private readonly IComponentDAL _componentDAL;
        private readonly IModuleConfigDAL _moduleConfigDAL;

        private readonly Library.Web.LanguageHelper _languageHelper;
        private readonly string _imagePathDetails;
        private readonly string _imagePathThums;
        private readonly string _baseDir;
        private readonly string _domainStore;
        #endregion

        public TemplateProvider(string connectionString = "") : base(connectionString)
        {
            _templatePositionDAL = new TemplatePositionDAL(DatabaseFactory);
            _templateDAL = new TemplateDAL(DatabaseFactory);
            _templateSkinDAL = new TemplateSkinDAL(DatabaseFactory);
            _companyTemplateDAL = new CompanyTemplateDAL(DatabaseFactory);
            _templateComponentDAL = new TemplateComponentDAL(DatabaseFactory);
            _templateModuleDAL = new TemplateModuleDAL(DatabaseFactory);
            _componentDAL = new ComponentDAL(DatabaseFactory);
            _companyDAL = new CompanyDAL(DatabaseFactory);
            _moduleConfigDAL = new ModuleConfigDAL(DatabaseFactory);



            _languageHelper = new Library.Web.LanguageHelper();
            _imagePathDetails = Library.SettingsManager.AppSettings.TemplateImageDetailPath;
            _imagePathThums = Library.SettingsManager.AppSettings.TemplateImageThumbPath;
            // Backslashes become forward slashes, so a base directory such as C:\site\ is kept as
            // C:/site/.
            _baseDir = AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/");
            _domainStore = Library.SettingsManager.AppSettings.DomainStore;

        }

       
        public IList<string> GetTemplateNames()
        {
            // Takes every template, with no HasDeleted filter, and sorts the names ascending.
            return _templateDAL.GetAll().Select(e => e.TemplateName).OrderBy(s => s).ToList();
        }

        
        public IList<TemplateDto> GetAll(out int totalPage, int skip = 0, int take = 0)
        {
            // The query stays an IQueryable so the filter, the skin, position and module counts,
            // the total and the paging are composed before ToList runs it; a null Using is read as
            // false.
            IQueryable<TemplateDto> query = _templateDAL.GetAll().Where(c => c.HasDeleted == false).Select(o => new TemplateDto()
                {
                    TemplateName = o.TemplateName,
                    ImageName = o.ImageName,
                    HasDeleted = o.HasDeleted,
                    IsPublic = o.IsPublic,
                    IsPublished = o.IsPublished,
                    Using = o.Using ?? false,
                    CountSkin = o.TemplateSkins.Count,
                    CountPosition = o.TemplatePositions.Count,
                    CountModules = o.TemplateModules.Count,
                });

            // totalPage receives the number of matching rows before Skip and Take, not a number of
            // pages; e.g. 23 undeleted templates with take 10 still give 23.
            totalPage = query.Count();
            // Ordering comes before Skip and Take so that paging walks a fixed descending-by-name
            // order.
            query = query.OrderByDescending(o => o.TemplateName);
            // A skip or take of zero or less leaves that step out, so the defaults return every
            // matching row.
            if (skip > 0) query = query.Skip(skip);
            if (take > 0) query = query.Take(take);

            List<TemplateDto> result = query.ToList();


            foreach (TemplateDto item in result)
            {
                // Component counts come from a separate query for each returned row, so a page of
                // 10 templates costs 10 extra lookups; a null result leaves CountComponent at its
                // default.
                var listComponents = _templateComponentDAL.GetMany(c => c.TemplateName == item.TemplateName);
                if (listComponents != null)
                    item.CountComponent = listComponents.Count();
            }

            // ImagePath is built by VirtualPath from the thumbnail path setting and the stored
            // image name.
            result.ForEach(dto => dto.ImagePath = VirtualPath(_imagePathThums,dto.ImageName));
            return result;

        }
        
        public IList<TemplateDto> GetPublics(out int totalPage, int skip = 0, int take = 0)
        {
            // Same steps as GetAll, but only rows that are undeleted, published and public are
            // kept.
            IQueryable<TemplateDto> query = _templateDAL.GetAll().Where(c => c.HasDeleted == false && c.IsPublished).Where(c => c.IsPublic).Select(o => new TemplateDto()
            {
                TemplateName = o.TemplateName,
                ImageName = o.ImageName,
                HasDeleted = o.HasDeleted,
                IsPublic = o.IsPublic,
                IsPublished = o.IsPublished,
                Using = o.Using ?? false,
                CountSkin = o.TemplateSkins.Count,
                CountPosition = o.TemplatePositions.Count,
                CountModules = o.TemplateModules.Count,
            });

            // As in GetAll, this is the filtered row count before paging.
            totalPage = query.Count();

            query = query.OrderByDescending(o => o.TemplateName);
            if (skip > 0) query = query.Skip(skip);
            if (take > 0) query = query.Take(take);

            List<TemplateDto> result = query.ToList();


            foreach (TemplateDto item in result)
            {
                var listComponents = _templateComponentDAL.GetMany(c => c.TemplateName == item.TemplateName);
                if (listComponents != null)
                    item.CountComponent = listComponents.Count();
            }

            result.ForEach(dto => dto.ImagePath = VirtualPath(_imagePathThums, dto.ImageName));
            return result;

        }
    }
}
