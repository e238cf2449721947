/*
 * Reads template-module and template-component records through the data-access objects and
 * projects them into DTOs for display. Most queries filter by template name with exact matches.
 * GetTemplateModuleById is the exception: it ignores case. GetTemplateModuleInfo also supports an
 * optional filter and paging, and reports the full match count.
 */
using System.Collections.Generic;
using System.Linq;
using CALVARA.DataAccessLayer;
using CALVARA.DataHelper;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.DataTransferObjects.Admin.template;

namespace CALVARA.Provider
{
    public partial class TemplateProvider : ProviderBase
    {
        public IList<string> GetViewByComponent(string templateName , string componentName)
        {
            // The result holds each matching view name once, in ascending order, e.g.
            // ["b","a","b"] becomes ["a","b"].
            return _templateComponentDAL.GetAll()
                .Where(e => e.ComponentName == componentName && e.TemplateName == templateName)
                .Select(e => e.ViewName).Distinct().OrderBy(s => s).ToList();
        }

        // thong tin cac module ap dung cho template
        public IList<TemplateModuleInfoDto> GetTemplateModuleInfo(string templateName, out int totalRow,
            int StartRowIndex = 0,
            int PageSize = 10)
        {
            var query = _templateModuleDAL.GetAll()
                .Select(c => new TemplateModuleInfoDto
                {
                    ModuleName = c.ModuleName,
                    Summary = c.Summary,
                    TemplateName = c.TemplateName,
                    CountParam = c.TemplateModuleParams.Count(),
                    ModuleSource = c.ModuleSource
                });
            // A null or empty template name applies no filter, so modules of every template are
            // listed.
            if (!string.IsNullOrEmpty(templateName))
            {
                query = query.Where(c => c.TemplateName == templateName);
            }
            // The count is taken before Skip/Take, so totalRow is the number of all matches, not
            // the size of the page.
            totalRow = query.Count();
            query = query.OrderByDescending(o => o.TemplateName);
            // A zero or negative value turns off Skip or Take: StartRowIndex 20 with PageSize 10
            // returns matches 21–30, and PageSize 0 returns every match after the start index.
            if (StartRowIndex > 0) query = query.Skip(StartRowIndex);
            if (PageSize > 0) query = query.Take(PageSize);
            return query.ToList();
        }

        public IList<TemplateModuleSimpleDto> GetModuleByTemplate(string templateName)
        {
            var query = _templateModuleDAL.GetAll()
                .Where(c => c.TemplateName == templateName)
                .Select(c => new TemplateModuleSimpleDto
                {
                    ModuleName = c.ModuleName,
                    Summary = c.Summary
                });
            return query.ToList();
        }

        public IList<TemplateModuleSimpleDto> GetModuleSourceByTemplate(string templateName)
        {
            var query = _templateModuleDAL.GetAll()
                .Where(c => c.TemplateName == templateName)
                .Select(c => new TemplateModuleSimpleDto
                {
                    ModuleName = c.ModuleName,
                    Summary = c.ModuleName + " - " + c.ModuleSource
                });
            return query.ToList();
        }

        /// <summary>
        ///  nội dung module nào đó 
        /// </summary>
        public TemplateModuleInfoDto GetTemplateModuleById(string templateName, string moduleName)
        {
            // Both sides are lowercased, so the names match regardless of case.
            var query = _templateModuleDAL.GetMany(d => d.ModuleName.ToLower() == moduleName.ToLower()
                                                        && d.TemplateName.ToLower() == templateName.ToLower())
                .Select(c => new TemplateModuleInfoDto
                {
                    ModuleName = c.ModuleName,
                    Summary = c.Summary,
                    TemplateName = c.TemplateName,
                    ModuleSource = c.ModuleSource
                });
            // Returns null when nothing matches, and the first row if several match.
            return query.FirstOrDefault();
        }
    }
}
