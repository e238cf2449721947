/*
 * Manages the publishing flag on templates and the skin records kept per template, through
 * _templateDAL and _templateSkinDAL. Each batch method loops over the names it is given, queues
 * updates or deletes on the data access object, then calls SaveChanges once after the loop. The
 * read methods project skin entities into TemplateSkinDto objects holding only template name, skin
 * name and summary. Batch methods catch any exception and rethrow it as a ProviderException.
 */
namespace CALVARA.Provider
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using CALVARA.DataAccessLayer;
    using CALVARA.DataTransferObjects.Admin.template;
    using CALVARA.Entity;
    #region TemplateProvider

    public partial class  TemplateProvider :ProviderBase
    {
        /// <summary>
        /// For each name, only the first template whose TemplateName matches gets IsPublished set
        /// to changed; names with no match are skipped silently, and an empty list still reaches
        /// SaveChanges with nothing queued.
        /// </summary>
        public void ChangePublished(List<string> TemplateName, bool changed)
        {
            try
            {
                foreach (var item in TemplateName)
                {

                    var ChangeItem = _templateDAL.GetMany(c => c.TemplateName == item);
                    if (ChangeItem.FirstOrDefault() != null)
                    {
                        ChangeItem.FirstOrDefault().IsPublished = changed;
                        _templateDAL.Update(ChangeItem.FirstOrDefault());

                    }
                }
                this.SaveChanges();

            }
            catch (Exception ex)
            {
                // Only the message is passed on, so callers do not get the inner exception's type
                // or stack trace.
                throw new ProviderException(ex.Message);
            }
        }

        /// <summary>
        /// totalPage receives the number of rows matching the filter before paging, not a page
        /// count; for example, 25 matching skins with skip 10 and take 10 return rows 11 to 20
        /// while totalPage is 25.
        /// </summary>
        public IList<TemplateSkinDto> GetAllTemplateSkin(string templateName, out int totalPage, int skip = 0, int take = 0)
        {

            var lsSkins = from o in _templateSkinDAL.GetAll()
                          select new TemplateSkinDto()
                              {
                                  TemplateName = o.TemplateName,
                                  SkinName = o.SkinName,
                                  Summary = o.Summary



                              };
            // A null or empty templateName leaves the filter off and returns skins of every
            // template.
            if (!String.IsNullOrEmpty(templateName))
            {
                lsSkins = lsSkins.Where(c => c.TemplateName == templateName);
            }
            totalPage = lsSkins.Count();
            // Sorting after the count but before Skip and Take keeps paging consistent: templates
            // run in descending name order, skins ascending within each template.
            lsSkins = lsSkins.OrderByDescending(o => o.TemplateName).ThenBy(o => o.SkinName);
            if (skip > 0)
                lsSkins = lsSkins.Skip(skip);
            // Zero or a negative value for skip or take leaves that side of the page unbounded.
            if (take > 0)
                lsSkins = lsSkins.Take(take);
            return lsSkins.ToList();
        }
        /// <summary>
        /// Matches on both skin name and template name and returns null when no skin matches.
        /// </summary>
        public TemplateSkinDto GetTemplateSkinSingle(string SkinName, string templateName)
        {
            var lsSkins = _templateSkinDAL.GetMany(c => c.SkinName == SkinName && c.TemplateName == templateName);

            var p = from o in lsSkins
                    select new TemplateSkinDto()
                     {
                         TemplateName = o.TemplateName,
                         SkinName = o.SkinName,
                         Summary = o.Summary
                     };
            return p.FirstOrDefault();
        }
        public void SaveTemplateSkin(TemplateSkinDto dto, string Username)
        {
            // A null or empty SkinName makes the call do nothing, with no save.
            if (!String.IsNullOrEmpty(dto.SkinName))
            {

                // The skin name and template name pair is the lookup key: a miss inserts a new
                // skin, a hit overwrites its summary.
                var item = _templateSkinDAL.Get(c => c.SkinName == dto.SkinName && c.TemplateName == dto.TemplateName);
                if (item == null)
                {
                    item = new CALVARA.Entity.TemplateSkin();
                    item.SkinName = dto.SkinName;
                    item.Summary = dto.Summary;
                    item.TemplateName = dto.TemplateName;
                    _templateSkinDAL.Add(item);

                }
                else
                {
                    item.Summary = dto.Summary;
                    item.TemplateName = dto.TemplateName;
                    item.SkinName = dto.SkinName;
                    _templateSkinDAL.Update(item);

                }
                this.SaveChanges();
            }


        }
        public void ResoreTemplateSkin(List<string> SkinName)
        {

            try
            {
                foreach (var item in SkinName)
                {

                    var ChangeItem = _templateSkinDAL.GetMany(c => c.SkinName == item);
                    if (ChangeItem.FirstOrDefault() != null)
                    {
                        _templateSkinDAL.Update(ChangeItem.FirstOrDefault());

                    }
                }
                this.SaveChanges();

            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }
        /// <summary>
        /// Deletes only skins under templateName; names not found there are ignored.
        /// </summary>
        public void DeleteTemplateSkin(List<string> SkinName, string templateName)
        {

            try
            {

                foreach (var item in SkinName)
                {


                    var obj = _templateSkinDAL.Get(c => c.SkinName == item && c.TemplateName == templateName);
                    if (obj != null)
                    {
                        _templateSkinDAL.Delete(obj);

                    }
                }
                this.SaveChanges();
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }
        /// <summary>
        /// Unlike the overload above, this ignores the template and deletes one matching skin per
        /// name, so a skin name shared by several templates loses only one row per call.
        /// </summary>
        public void DeleteTemplateSkin(List<string> SkinName)
        {

            try
            {
                foreach (var item in SkinName)
                {


                    var ChangeItem = _templateSkinDAL.GetMany(c => c.SkinName == item);
                    if (ChangeItem.FirstOrDefault() != null)
                    {
                        _templateSkinDAL.Delete(ChangeItem.FirstOrDefault());

                    }
                }
                this.SaveChanges();

            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }



    }

    #endregion
}
