/*
 * Copies one template's module configuration onto another template and builds file paths for
 * template files. CopyTemplateConfig first checks whether the target template already has live
 * configs, then reads the source template's published configs and adds a fresh copy of each, with
 * its language titles and parameters. PhysicalPath and VirtualPath join a base location, a folder
 * and a file name.
 */
using System;
using System.Linq;
using CALVARA.DataAccessLayer;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;

namespace CALVARA.Provider
{
    public partial class TemplateProvider : ProviderBase
    {
        #region Private methods

        #region Copy Config

        private void CopyTemplateConfig(Template template, string templateCopy, string user)
        {
            // Any non-deleted config under the target name stops the copy, so a second call for
            // the same template adds nothing.
            if (_moduleConfigDAL.GetAll().Any(e => e.TemplateName == template.TemplateName && e.Item.HasDeleted == false))
                return;

            // Only published, non-deleted configs with a non-empty ComponentPosition are copied,
            // and "Home" components are skipped; ToList reads them all before any Add.
            var query = _moduleConfigDAL.GetAllInclude().Where(
                e =>
                e.Item.IsPublished == true && e.Item.HasDeleted == false && e.TemplateName == templateCopy
                && e.ComponentPosition != null && e.ComponentPosition != "" && e.ComponentName != "Home")
                .Select(e => new
                {
                    Name = e.Name,
                    ComponentName = e.ComponentName,
                    ComponentPosition = e.ComponentPosition,
                    ViewName = e.ViewName,
                    Orders = e.Item.Orders,
                    ModuleConfigLanguages = e.ModuleConfigLanguages,
                    ModuleConfigParams = e.ModuleConfigParams
                }).ToList();

            foreach (var item in query)
            {
                // Each copy gets its own new Item stamped with the current time and the given
                // user, keeping only the source's Orders.
                var newItem = new Item
                {
                    HasDeleted = false,
                    IsPublished = true,
                    CreateDate = DateTime.Now,
                    CreateByUser = user,
                    Orders = item.Orders,
                    CompanyId = 2
                };

                // SkinName is not copied; every copy gets "Empty".
                var moduleConfig = new ModuleConfig
                {
                    Item = newItem,
                    Name = item.Name,
                    TemplateName = template.TemplateName,
                    ComponentName = item.ComponentName,
                    ViewName = item.ViewName,
                    ComponentPosition = item.ComponentPosition,
                    SkinName = "Empty"
                };

                //Copy ModuleConfigLanguages
                foreach (var itemLanguage in item.ModuleConfigLanguages)
                {
                    // Only LanguageId and Title carry over to the new child row.
                    var newLanguage = new ModuleConfigLanguage
                    {
                        LanguageId = itemLanguage.LanguageId,
                        Title = itemLanguage.Title
                    };

                    moduleConfig.ModuleConfigLanguages.Add(newLanguage);
                }

                //Copy ModuleConfigParams
                foreach (var itemParam in item.ModuleConfigParams)
                {
                    // Only ParamName and Value carry over to the new child row.
                    var newParam = new ModuleConfigParam
                    {
                        ParamName = itemParam.ParamName,
                        Value = itemParam.Value
                    };

                    moduleConfig.ModuleConfigParams.Add(newParam);
                }

                _moduleConfigDAL.Add(moduleConfig);
            }
        }

        #endregion

        #endregion

        #region Utils

        private string PhysicalPath(string folderPath, string fileName)
        {
            // Plain concatenation with no separator, so "C:/site/" + "img/" + "a.png" gives
            // "C:/site/img/a.png"; callers must supply the slashes.
            return string.Format("{0}{1}{2}", _baseDir, folderPath, fileName);
        }

        private string VirtualPath(string folderPath, string fileName)
        {
            // A null or empty file name yields an empty string instead of a bare folder path,
            // which PhysicalPath does not do.
            return string.IsNullOrEmpty(fileName) ? string.Empty : string.Format("{0}{1}{2}", _domainStore, folderPath, fileName);
        }

        #endregion
    }
}
