/*
 * Provides create, read, update and delete operations for modules and their parameters, mapping
 * entities from two data-access objects to DTOs and back. The constructor builds both data-access
 * objects from the base class's DatabaseFactory. Each write method stages its changes through
 * them, then commits the batch with one SaveChanges call. Modules are keyed by name, and
 * parameters by the pair of parameter name and module name. Failures in every write method, and in
 * the module listing, are rethrown as ProviderException carrying only the original message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CALVARA.DataAccessLayer;
using CALVARA.DataTransferObjects;
using CALVARA.DataTransferObjects.Admin;
using CALVARA.Entity;

namespace CALVARA.Provider
{
    public class ModuleProvider : ProviderBase
    {
        #region Properties
        private readonly IModuleDAL _moduleDAL;
        private readonly IModuleParamDAL _moduleParamDAL;
        #endregion

        #region Constructor

        public ModuleProvider()
        {
            _moduleDAL = new ModuleDAL(DatabaseFactory);
            _moduleParamDAL = new ModuleParamDAL(DatabaseFactory);
        }

        #endregion

        #region =============Module Config=============
        /// <summary>
        /// Returns the names of all modules in ascending order.
        /// </summary>
        public IList<string> GetModuleNames()
        {
            return this._moduleDAL.GetAll()
                .Select(c => c.ModuleName)
                .OrderBy(s => s)
                .ToList();
        }

        public IList<ModuleInfoDto> GetModule()
        {
            var module = _moduleDAL.GetAll();
            // CountParam is the size of each module's ModuleParams collection, so it counts that
            // module's parameters.
            var list = module.Select(e => new ModuleInfoDto()
            {
                ModuleName = e.ModuleName,
                Summary = e.Summary,
                CountParam = e.ModuleParams.Count
            });
            // The projection is deferred and only runs here; a query failure is thrown as a ProviderException.
            try
            {
                return list.ToList();
            }
            catch(Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }

        /// <summary>
        /// Finds a module by exact name and returns null when none matches; unlike GetModule, query
        /// errors here are not wrapped.
        /// </summary>
        public ModuleInfoDto GetModuleById(string ModuleName)
        {
            return _moduleDAL.GetAll().Where(e => e.ModuleName == ModuleName)
                .Select(e => new ModuleInfoDto()
                {
                    ModuleName = e.ModuleName,
                    Summary = e.Summary,
                    CountParam = e.ModuleParams.Count
                })
                .FirstOrDefault();
        }

        /// <summary>
        /// Acts as an upsert keyed on ModuleName: an existing module gets its Summary updated,
        /// otherwise a new Module is added.
        /// </summary>
        public void Save(ModuleInfoDto dto, string user)
        {
            try
            {
                var entity = _moduleDAL.Get(o => o.ModuleName == dto.ModuleName);

                if (entity != null)
                {
                    entity.ModuleName = dto.ModuleName;
                    entity.Summary = dto.Summary;
                    _moduleDAL.Update(entity);
                }
                else
                {
                    entity = new Module();
                    entity.ModuleName = dto.ModuleName;
                    entity.Summary = dto.Summary;
                    _moduleDAL.Add(entity);
                }
                // Nothing staged by Update or Add is persisted until this commit.
                SaveChanges();
                // Copies the stored name back into the caller's DTO.
                dto.ModuleName = entity.ModuleName;
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }

        /// <summary>
        /// Ids with no matching module are skipped silently, and all deletions are committed
        /// together after the loop; a null listId fails at the foreach and surfaces as a
        /// ProviderException.
        /// </summary>
        public void DeleteModule(List<string> listId)
        {
            try
            {
                foreach (var id in listId)
                {
                    var entity = _moduleDAL.GetById(id);
                    if (entity != null)
                    {
                        _moduleDAL.Delete(entity);
                    }
                }
                SaveChanges();
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }
        #endregion


        #region =============ModuleParam Config=============

        /// <summary>
        /// Pages the parameters of one module; a skip or take of zero or less disables that step.
        /// </summary>
        public IList<ModuleParamDto> GetModuleParam(string moduleName, out int totalPage, int skip = 0, int take = 0)
        {
            var query = _moduleParamDAL.GetMany(p => p.ModuleName == moduleName);
            var moduleParams = query.Select(e => new ModuleParamDto()
            {
                ModuleName = e.ModuleName,
                Summary = e.Summary,
                ParamName = e.ParamName,
                Type = e.Type,
                DefaultValue = e.DefaultValue
            });
            // totalPage is the number of matching rows counted before paging, not a page count:
            // with 25 parameters, skip 10 and take 10, it is 25 while rows 11 to 20 are returned.
            totalPage = moduleParams.Count();
            // Every row shares the requested ModuleName, so the order comes from ParamName. The
            // ordering must come before Skip and Take so that pages are stable.
            moduleParams = moduleParams.OrderByDescending(o => o.ModuleName).ThenBy(o => o.ParamName);
            if (skip > 0) moduleParams = moduleParams.Skip(skip);
            if (take > 0) moduleParams = moduleParams.Take(take);
            return moduleParams.ToList();
        }
        /// <summary>
        /// Matches on both parameter name and module name and returns null when the pair is absent.
        /// </summary>
        public ModuleParamDto GetModuleParamById(string paramName, string moduleName)
        {
            var moduleParams = _moduleParamDAL.GetAll().Where(e => e.ParamName == paramName && e.ModuleName == moduleName)
                .Select(e => new ModuleParamDto()
                {
                    ModuleName = e.ModuleName,
                    Summary = e.Summary,
                    ParamName = e.ParamName,
                    Type = e.Type,
                    DefaultValue = e.DefaultValue
                });
            return moduleParams.FirstOrDefault();
        }

        /// <summary>
        /// Acts as an upsert keyed on the ParamName and ModuleName pair; an existing row has its
        /// DefaultValue, Summary and Type overwritten.
        /// </summary>
        public void Save(ModuleParamDto dto, string user)
        {
            try
            {
                var entity = _moduleParamDAL.Get(o => o.ParamName == dto.ParamName && o.ModuleName == dto.ModuleName);

                if (entity != null)
                {
                    entity.ModuleName = dto.ModuleName;
                    entity.ParamName = dto.ParamName;
                    entity.DefaultValue = dto.DefaultValue;
                    entity.Summary = dto.Summary;
                    entity.Type = dto.Type;
                    _moduleParamDAL.Update(entity);
                }
                else
                {
                    entity = new ModuleParam();
                    entity.ModuleName = dto.ModuleName;
                    entity.ParamName = dto.ParamName;
                    entity.DefaultValue = dto.DefaultValue;
                    entity.Summary = dto.Summary;
                    entity.Type = dto.Type;
                    _moduleParamDAL.Add(entity);
                }
                // Commits the staged Update or Add in one call.
                SaveChanges();
                dto.ModuleName = entity.ModuleName;
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }

        /// <summary>
        /// Parameter names are matched only within moduleName, so a parameter with the same name in
        /// another module is untouched; unknown names are skipped, and all deletions share one
        /// commit.
        /// </summary>
        public void DeleteModuleParam(IList<string> listParam, string moduleName)
        {
            try
            {
                foreach (var id in listParam)
                {
                    var entity = _moduleParamDAL.Get(d => d.ParamName == id && d.ModuleName == moduleName);
                    if (entity != null)
                    {
                        _moduleParamDAL.Delete(entity);
                    }
                }
                SaveChanges();
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }
        #endregion
    }
}
