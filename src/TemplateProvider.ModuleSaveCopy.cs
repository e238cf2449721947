/*
 * Saves, deletes and copies a template's modules, components and skins through the provider's
 * data-access objects. SaveTemplateModule inserts or updates one module, keyed by module name and
 * template name. DeleteTemplateModule removes the named modules of one template.
 * CopyTemplateDefine adds to a template an "Empty" skin and the components and modules of another
 * template, skipping ones it already has. The first two methods call SaveChanges once each, but
 * CopyTemplateDefine only attaches children to the template's collections and does not save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVARA.Entity;
using CALVARA.DataAccessLayer;
using CALVARA.DataTransferObjects.Admin.template;
namespace CALVARA.Provider
{
    public partial class TemplateProvider:ProviderBase
    {
        public void SaveTemplateModule(TemplateModuleInfoDto dto)
        {
            // An existing row is marked for update before its fields are set, and a missing one is
            // added. Either way it then gets Summary and ModuleSource before the single
            // SaveChanges.
            var entity = _templateModuleDAL.Get(d => d.ModuleName == dto.ModuleName && d.TemplateName == dto.TemplateName);
            if (entity != null)  _templateModuleDAL.Update(entity);
            else
            {
                entity = new TemplateModule();
                entity.ModuleName = dto.ModuleName;
                entity.TemplateName = dto.TemplateName;
                _templateModuleDAL.Add(entity);
            }
            entity.Summary = dto.Summary;
            entity.ModuleSource = dto.ModuleSource;
            SaveChanges();
        }
        public void DeleteTemplateModule(IList<string> modules, string templateName)
        {
            foreach (var item in modules)
            {
                // Each name is looked up on its own, and names with no matching module for this
                // template are skipped.
                var entity = _templateModuleDAL.GetAll().FirstOrDefault(d => d.ModuleName == item && d.TemplateName == templateName);
                if (entity != null)
                {
                    _templateModuleDAL.Delete(entity);
                }
            }
            // SaveChanges runs once for all deletions, even when the list is empty.
            SaveChanges();
        }

        private void CopyTemplateDefine(Template template,string templateCopy)
        {
            // This check reads the stored skins of this template, not template.TemplateSkins, so
            // an "Empty" skin added there but not yet saved is not seen.
            if(!_templateSkinDAL.GetAll().Any(e=>e.TemplateName==template.TemplateName && e.SkinName=="Empty"))
            {
                var skinEmpty = new TemplateSkin();
                skinEmpty.SkinName = "Empty";
                skinEmpty.Summary = "Khung rỗng";
                skinEmpty.TemplateName = template.TemplateName;
                template.TemplateSkins.Add(skinEmpty);
            }
            var listComponents = _templateComponentDAL.GetAll().Where(e => e.TemplateName == templateCopy).Select(e => new { e.ComponentName, e.ViewName, e.Positions }).ToList();
            foreach(var component in listComponents)
            {
                // A component is skipped only when its name, view and positions all match. For
                // example, the same name and view with different positions is still added.
                if(!template.TemplateComponents.Any(e=>e.ComponentName==component.ComponentName && e.ViewName==component.ViewName && e.Positions==component.Positions))
                {
                    var comp = new TemplateComponent();
                    comp.ComponentName = component.ComponentName;
                    comp.ViewName = component.ViewName;
                    comp.Positions = component.Positions;
                    template.TemplateComponents.Add(comp);
                }
            }

            // Each source module is projected together with its TemplateModuleParams so they can
            // be copied below.
            var listModules = _templateModuleDAL.GetAllWithParam().Where(e => e.TemplateName == templateCopy).Select(e => new { e.ModuleName, e.ModuleSource, e.Summary, e.TemplateModuleParams }).ToList();
            foreach(var module in listModules)
            {
                // Module params are copied only together with a module newly added here. A module
                // already present under that name keeps its summary, source and params.
                if(!template.TemplateModules.Any(e=>e.ModuleName==module.ModuleName))
                {
                    var templateModule = new TemplateModule();
                    templateModule.ModuleName = module.ModuleName;
                    templateModule.ModuleSource = module.ModuleSource;
                    templateModule.Summary = module.Summary;
                    template.TemplateModules.Add(templateModule);
                    if(module.TemplateModuleParams.Any())
                    {
                        foreach(var item in module.TemplateModuleParams)
                        {
                            var modParam = new TemplateModuleParam();
                            modParam.DefaultValue = item.DefaultValue;
                            modParam.ModuleName = item.ModuleName;
                            modParam.ModuleSource = item.ModuleSource;
                            modParam.ParamName = item.ParamName;
                            modParam.Summary = item.Summary;
                            // The copied parameter takes the target template's name, while
                            // ModuleName and ModuleSource keep the source parameter's values.
                            modParam.TemplateName = template.TemplateName;
                            modParam.Type = item.Type;
                            templateModule.TemplateModuleParams.Add(modParam);
                        }
                    }
                }
            }

        }

    }
}
