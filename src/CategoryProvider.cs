/*
 * Reads, saves, soft-deletes, restores and permanently removes categories for one company, and
 * builds HTML option lists from them. Each category has a shared Category/Item row plus one
 * CategoryLanguage row per language, and most queries start from one of these and filter by
 * company and the Item's deleted flag. Saving can also write an uploaded image file and create or
 * refresh an SEO link row. Deletion either flags Items as deleted (trash) or removes rows and
 * image files, depending on the company's web config. Database writes are batched through the
 * data-access objects and committed by SaveChanges, so file work always comes after the commit.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Net;
using CALVARA.DataAccessLayer;
using CALVARA.Entity;
using CALVARA.DataTransferObjects.Admin;
using CALVARA.Library;
using CALVARA.Library.Web;
using CALVARA.Library.FileHelpers;
using System.IO;
using SettingsManager = CALVARA.Library.SettingsManager;

namespace CALVARA.Provider
{
    public class CategoryProvider : ProviderBase
    {
        /// <summary>
        /// All data-access objects are built in the constructor on the same DatabaseFactory from
        /// the base class, so changes staged through any of them are committed by one SaveChanges
        /// call.
        /// </summary>
        private readonly ICategoryDAL _categoryDAL;
        private readonly ICategoryLanguageDAL _categoryLanguageDAL;
        private readonly ICategoryTypeDAL _categoryTypeDAL;
        private readonly IArticleDAL _articleDAL;
        private readonly IProductDAL _productDAL;
        private readonly IItemDAL _itemDAL;
        private readonly ISEODAL _seoDAL;
        private readonly IWebConfigDAL _webconfigDAL;
        /// <summary>
        /// A format string: {0} receives the company id, giving each company its own image folder,
        /// which is then joined to a base directory or domain by PhysicalPath and VirtualPath.
        /// </summary>
        private readonly string _imagePath;
        /// <summary>
        /// Backslashes become forward slashes so the physical path has one kind of separator once
        /// the configured folder path is appended.
        /// </summary>
        private readonly string _baseDir;
        private readonly string _domainStore;
        /// <summary>
        /// The connection string goes to the base class; an empty value is passed through
        /// unchanged.
        /// </summary>
        public CategoryProvider(string connectionString = "")
            : base(connectionString)
        {
            _categoryDAL = new CategoryDAL(DatabaseFactory);
            _categoryLanguageDAL = new CategoryLanguageDAL(DatabaseFactory);
            _articleDAL = new ArticleDAL(DatabaseFactory);
            _productDAL = new ProductDAL(DatabaseFactory);
            _itemDAL = new ItemDAL(DatabaseFactory);
            _categoryTypeDAL = new CategoryTypeDAL(DatabaseFactory);
            _seoDAL = new SEODAL(DatabaseFactory);
            _webconfigDAL = new WebConfigDAL(DatabaseFactory);
            _imagePath = SettingsManager.AppSettings.CategoryImagePath;
            _baseDir = AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/");
            _domainStore = SettingsManager.AppSettings.DomainStore;
        }

        /// <summary>
        /// Returns one translated row per category in the given language, paged. The out value
        /// receives the number of matching rows before paging, not a page count. With skip 0 and
        /// take 0 every row is returned.
        /// </summary>
        public IList<CategoryInfoDto> GetByParentAndTypeId(int companyId, int? parentId, string typeId, string language, out int totalPage, int skip = 0, int take = 0)
        {
            // Only categories whose Item is not deleted and belongs to companyId are kept; a
            // category with no CategoryLanguage row for this language does not appear at all.
            var q = _categoryLanguageDAL.GetAllIncludeItem()
                        .Where(e => e.LanguageId == language && e.Category.Item.HasDeleted == false && e.Category.Item.CompanyId == companyId);

            if (!string.IsNullOrEmpty(typeId))
            {
                q = q.Where(o => o.Category.TypeId == typeId);
            }

            // Views falls back to 0 when the Item has no ItemView row.
            var results = q.Select(o => new CategoryInfoDto()
            {
                ID = o.CategoryId,
                LanguageId = o.LanguageId,
                Title = o.Title,
                Description = o.Description,
                ImageName = o.Category.Image,

                TypeId = o.Category.TypeId,
                ParentId = o.Category.ParentId,
                Orders = o.Category.Item.Orders,
                Published = o.Category.Item.IsPublished,
                Views = o.Category.Item.ItemView != null ? o.Category.Item.ItemView.Views : 0
            });

            // When a parent is given, results are limited to the ids GetAllChildId returns for it;
            // a null return from GetAllChildId leaves the list unfiltered.
            if (parentId.HasValue)
            {
                var categoryIds = _categoryDAL.GetAllChildId(parentId, companyId);

                if (categoryIds != null)
                    results = results.Where(o => categoryIds.Contains(o.ID));
            }

            // Counting happens before ordering and paging so the caller gets the full total, e.g.
            // 45 matches with skip 20 and take 10 gives 45 here and 10 rows returned.
            totalPage = results.Count();

            // Rows are grouped by type, then newest id first within a type; paging depends on this
            // order being stable.
            results = results.OrderBy(o => o.TypeId).ThenByDescending(o => o.ID);
            if (skip > 0) results = results.Skip(skip);
            if (take > 0) results = results.Take(take);

            // Image URLs are filled in after ToList, in memory; rows without an image name get an
            // empty ImagePath.
            var imagePath = string.Format(_imagePath, companyId);
            var dtos = results.ToList();
            dtos.ForEach(dto => dto.ImagePath = VirtualPath(imagePath, dto.ImageName));

            return dtos;
        }

        /// <summary>
        /// Lighter list for dropdowns and trees: only published, non-deleted categories of the
        /// company in one language, with id, title and parent id.
        /// </summary>
        public IList<CategorySimpleDto> GetByTypeId(int companyId, int? parentId, string typeId, string language)
        {
            var q = _categoryLanguageDAL.GetAllIncludeItem()
                        .Where(e => e.LanguageId == language && e.Category.Item.IsPublished && e.Category.Item.HasDeleted == false && e.Category.Item.CompanyId == companyId);

            if (!string.IsNullOrEmpty(typeId))
            {
                q = q.Where(o => o.Category.TypeId == typeId);
            }

            var results = q.Select(o => new CategorySimpleDto()
                                            {
                                                ID = o.CategoryId,
                                                Title = o.Title,
                                                ParentId = o.Category.ParentId
                                            });

            // GetAllChildId is called even when parentId is null, and its result limits the rows
            // only when it is not null.
            var categoryIds = _categoryDAL.GetAllChildId(parentId, companyId);
            if (categoryIds != null)
                results = results.Where(o => categoryIds.Contains(o.ID));

            return results.ToList();
        }

        /// <summary>
        /// Lists the company's categories whose Item is flagged deleted, with who created and
        /// deleted them. It reads Category directly, so no title is included and every deleted
        /// category appears whatever its languages. The out value is the total before paging; skip
        /// and take of 0 mean no paging.
        /// </summary>
        public IList<CategoryDraftDto> GetRecycleBin(int companyId, out int totalPage, int skip = 0, int take = 0)
        {
            var q = _categoryDAL.GetAll().Where(c => c.Item.HasDeleted).Where(e => e.Item.CompanyId == companyId);

            var results = q.Select(o => new CategoryDraftDto()
            {
                ID = o.Id,
                ParentId = o.ParentId,
                TypeId = o.TypeId,
                ImageName = o.Image,
                CreateByUser = o.Item.CreateByUser,
                CreateDate = o.Item.CreateDate,
                DeleteByUser = o.Item.DeleteByUser,
                DeleteDate = o.Item.DeleteDate
            });

            totalPage = results.Count();
            results = results.OrderByDescending(o => o.ID);
            if (skip > 0) results = results.Skip(skip);
            if (take > 0) results = results.Take(take);

            var imagePath = string.Format(_imagePath, companyId);
            var dtos = results.ToList();
            dtos.ForEach(dto => dto.ImagePath = VirtualPath(imagePath, dto.ImageName));

            return dtos;
        }

        /// <summary>
        /// Loads one non-deleted category of the company and adds its title and description for the
        /// requested language. Returns null when the id is missing, deleted or belongs to another
        /// company. If no translation exists, Title and Description stay unset but LanguageId is
        /// still set to the requested language.
        /// </summary>
        public CategoryInfoDto GetById(int id, string language, int companyId)
        {
            var q = _categoryDAL.GetAll().Where(c => c.Id == id).Where(c => c.Item.HasDeleted == false && c.Item.CompanyId == companyId);

            var results = q.Select(o => new CategoryInfoDto()
                                        {
                                            ID = o.Id,
                                            ImageName = o.Image,
                                            TypeId = o.TypeId,
                                            ParentId = o.ParentId,
                                            Orders = o.Item.Orders,
                                            Published = o.Item.IsPublished,
                                        });


            var dto = results.FirstOrDefault();
            if (dto == null) return null;

            // The language match here ignores case, unlike the exact match used by the list
            // queries.
            var languageDto = _categoryLanguageDAL.Get(cl => cl.CategoryId == id && cl.LanguageId.ToLower() == language.ToLower());

            if (languageDto != null)
            {
                dto.Title = languageDto.Title;
                dto.Description = languageDto.Description;
            }

            dto.LanguageId = language;

            var imagePath = string.Format(_imagePath, companyId);
            dto.ImagePath = VirtualPath(imagePath, dto.ImageName);

            return dto;
        }

        /// <summary>
        /// Creates or updates one category and its translation for dto.LanguageId, optionally saves
        /// a new image, and keeps its SEO link in step. Any failure, including the rule checks
        /// below, is rethrown as a ProviderException carrying only the message.
        /// </summary>
        public void Save(CategoryInfoDto dto, string userModify, int companyId, bool createSEOLink)
        {
            try
            {
                var oldTitle = string.Empty;
                var oldTypeId = string.Empty;

                //Insert CategoryLanguage
                var categoryLanguage = _categoryLanguageDAL.Get(o => o.CategoryId == dto.ID && o.LanguageId == dto.LanguageId);

                // The Item shares its id with the category; when it exists but no translation
                // does, a new language row is added to the existing category.
                var item = _itemDAL.GetById(dto.ID);
                var category = _categoryDAL.GetAll().Where(o => o.Id == dto.ID);

                // Existing translation: this is an update, so type changes and parent changes are
                // checked before anything is staged.
                if (categoryLanguage != null)
                {
                    categoryLanguage.Category = category.Single();
                    categoryLanguage.Category.Item = item;
                    categoryLanguage.Category.Item.ModifyByUser = userModify;
                    categoryLanguage.Category.Item.ModifyDate = DateTime.Now;

                    // Changing the type is refused while any non-deleted article, product, link,
                    // file or support-online entry still points at the category.
                    if (categoryLanguage.Category.TypeId != dto.TypeId)
                    {
                        if (categoryLanguage.Category.Articles.Count(e => !e.Item.HasDeleted) > 0
                             || categoryLanguage.Category.Products.Count(e => !e.Item.HasDeleted) > 0
                             || categoryLanguage.Category.Links.Count(e => !e.Item.HasDeleted) > 0
                             || categoryLanguage.Category.Files.Count(e => !e.Item.HasDeleted) > 0
                             || categoryLanguage.Category.SupportOnlines.Count(e => !e.Item.HasDeleted) > 0)
                            throw new ProviderException("Category đang được sử dụng không thể đổi Type");
                    }

                    // A category cannot be its own parent, and cannot be moved under any id
                    // GetAllChildId returns for it, which would create a loop.
                    if (dto.ParentId.HasValue)
                    {
                        if (dto.ID == dto.ParentId)
                            throw new ProviderException("Category không thể là con của chính nó");

                        var categoryChildId = _categoryDAL.GetAllChildId(dto.ID, companyId);

                        if (categoryChildId != null && categoryChildId.Contains(dto.ParentId.Value))
                            throw new ProviderException("Quan hệ vòng, Category không thể là con của con nó");
                    }

                    _categoryLanguageDAL.Update(categoryLanguage);

                    // These are read before the dto values are copied in below, so they hold the
                    // stored title and type used to rebuild the old SEO URL.
                    oldTitle = categoryLanguage.Title;
                    oldTypeId = categoryLanguage.Category.TypeId;
                }
                else
                {
                    // New translation. If no Item exists a whole new Category and Item are created
                    // for the company; otherwise the existing category is reused. Either way the
                    // create fields are stamped and the deleted flag is cleared.
                    categoryLanguage = new CategoryLanguage { LanguageId = dto.LanguageId };

                    if (item == null)
                    {
                        categoryLanguage.Category = new Category();
                        categoryLanguage.Category.Item = new Item();
                        categoryLanguage.Category.Item.CompanyId = companyId;
                    }
                    else
                    {
                        categoryLanguage.Category = category.Single();
                        categoryLanguage.Category.Item = item;
                    }

                    categoryLanguage.Category.Item.CreateByUser = userModify;
                    categoryLanguage.Category.Item.CreateDate = DateTime.Now;
                    categoryLanguage.Category.Item.HasDeleted = false;

                    _categoryLanguageDAL.Add(categoryLanguage);
                }

                // A new image is named from the unsigned title, a yyMMddHHmmss timestamp and the
                // given extension; the name must pass IsPlainFileName so it cannot point outside
                // the image folder.
                if (dto.ImageByte != null && dto.ImageByte.Length > 0)
                {
                    var imageName = string.Format("{0}-{1}{2}", CALVARA.Library.Ultility.ConvertToUnSign(dto.Title),
                                                                string.Format("{0:yyMMddHHmmss}", DateTime.Now), dto.ImageExtension);
                    if (!IsPlainFileName(imageName))
                        throw new ProviderException("Tên file ảnh không hợp lệ");

                    categoryLanguage.Category.Image = imageName;
                }

                categoryLanguage.LanguageId = dto.LanguageId;
                categoryLanguage.Description = dto.Description;
                categoryLanguage.Title = dto.Title;

                categoryLanguage.Category.ParentId = dto.ParentId;
                categoryLanguage.Category.TypeId = dto.TypeId;

                categoryLanguage.Category.Item.IsPublished = dto.Published;
                // The cast to short is unchecked by default, so an Orders value above 32767 wraps,
                // e.g. 40000 becomes -25536.
                categoryLanguage.Category.Item.Orders = (short)dto.Orders;

                // Commit happens before the image file is written, so a failed save leaves no
                // orphan file; after the commit the new category's generated id is available.
                SaveChanges(companyId);

                // Creates the company folder if needed, writes the new bytes, then removes the
                // previous file named by dto.ImageName, but only if that name is a plain file name
                // that exists.
                if (dto.ImageByte != null && dto.ImageByte.Length > 0)
                {
                    var imagePath = string.Format(_imagePath, companyId);
                    IOStream.CreateFolder(PhysicalPath(imagePath, ""));
                    IOStream.SaveByteArrayToFile(PhysicalPath(imagePath, categoryLanguage.Category.Image), dto.ImageByte);

                    if (IsPlainFileName(dto.ImageName) && System.IO.File.Exists(PhysicalPath(imagePath, dto.ImageName))) System.IO.File.Delete(PhysicalPath(imagePath, dto.ImageName));
                }

                //Create SEO Link
                dto.ID = categoryLanguage.CategoryId;

                // dto.ID now holds the saved id, which matters for new categories. SEO links are
                // only made for the ART and PRO types; other types skip this block entirely.
                if (createSEOLink && (dto.TypeId == "ART" || dto.TypeId == "PRO"))
                {
                    var url = new URL();

                    var oldSeoURL = string.Empty;
                    var seoURL = string.Empty;
                    var seoLink = "/" + CALVARA.Library.Ultility.ConvertToUnSign(dto.Title);

                    // An old URL is only built when an existing translation was updated and its
                    // stored type was ART or PRO; otherwise oldSeoURL stays empty and a fresh link
                    // is inserted.
                    if (!string.IsNullOrEmpty(oldTypeId))
                    {
                        switch (oldTypeId)
                        {
                            case "ART":
                                oldSeoURL = url.LinkComponent("Article", "Articles", SettingsManager.Constants.SendCategory + "/" + dto.ID + "/" + CALVARA.Library.Ultility.ConvertToUnSign(oldTitle));
                                break;
                            case "PRO":
                                oldSeoURL = url.LinkComponent("Product", "Products", SettingsManager.Constants.SendCategory + "/" + dto.ID + "/" + CALVARA.Library.Ultility.ConvertToUnSign(oldTitle));
                                break;
                        }
                    }

                    switch (dto.TypeId)
                    {
                        case "ART":
                            seoURL = url.LinkComponent("Article", "Articles", SettingsManager.Constants.SendCategory + "/" + dto.ID + "/" + CALVARA.Library.Ultility.ConvertToUnSign(dto.Title));
                            break;
                        case "PRO":
                            seoURL = url.LinkComponent("Product", "Products", SettingsManager.Constants.SendCategory + "/" + dto.ID + "/" + CALVARA.Library.Ultility.ConvertToUnSign(dto.Title));
                            break;
                    }

                    // Note the argument order: the public path seoLink goes into InsertSEO's
                    // seoURL parameter, and the routing target seoURL goes into its link
                    // parameter.
                    if (String.IsNullOrEmpty(oldSeoURL))
                        InsertSEO(dto.ID, companyId, seoLink, dto.Title, dto.Description, seoURL, userModify);
                    else
                    {
                        // Looks up the company's SEO row that refers to this category id.
                        var seo = _seoDAL.GetAll().FirstOrDefault(e => e.CompanyId == companyId && e.RefItem == dto.ID);

                        if (seo != null)
                        {
                            // A changed title replaces the SEO row with a new one so its public
                            // path follows the new title; an unchanged title only refreshes the
                            // meta description when its text, with HTML tags removed, differs.
                            if (oldTitle != dto.Title)
                            {
                                //Delete
                                _seoDAL.Delete(seo);

                                //And Create New
                                InsertSEO(dto.ID, companyId, seoLink, dto.Title, dto.Description, seoURL, userModify);
                            }
                            else if (CALVARA.Library.Web.Ultility.DeleteHTMLTag(seo.MetaDescription) != CALVARA.Library.Web.Ultility.DeleteHTMLTag(dto.Description))
                            {
                                //Update
                                seo.ModifyByUser = userModify;
                                seo.ModifyDate = DateTime.Now;

                                seo.MetaDescription = CALVARA.Library.Web.Ultility.DeleteHTMLTag(dto.Description);
                                // The meta description is capped at 200 characters, e.g. 250
                                // characters of text keeps the first 200.
                                seo.MetaDescription = seo.MetaDescription.Length > 200 ? seo.MetaDescription.Substring(0, 200) : seo.MetaDescription;

                                SaveChanges();
                            }
                        }
                        else //Nếu chưa có thì phải Create mới
                            InsertSEO(dto.ID, companyId, seoLink, dto.Title, dto.Description, seoURL, userModify);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }

        /// <summary>
        /// Removes categories, either into the trash or for good. Every id is checked first, so one
        /// non-empty category stops the whole call before anything changes.
        /// </summary>
        public void Delete(List<int> ids, string user, int companyId, bool deleteSEOLink)
        {
            foreach (var id in ids)
            {
                if (CheckForDel(id))
                {
                    throw new ProviderException("Nhóm " + id + " không rỗng, Phải xóa tất cả nhóm con và các item trong nhóm trước khi xóa nhóm");
                }
            }

            // When the company has no web config row, FirstOrDefault gives false and the
            // categories are removed permanently through Clear.
            var useTrash = _webconfigDAL.GetAll().Where(e => e.CompanyId == companyId).Select(e => e.UseTrash).FirstOrDefault();

            if (!useTrash)
                Clear(ids, user, companyId);
            else
            {
                // Trash mode flags each Item as deleted and records who deleted it and when; ids
                // not found for this company are skipped silently.
                foreach (var id in ids)
                {
                    var item = _itemDAL.Get(o => o.Id == id && o.CompanyId == companyId);
                    if (item == null)
                    {
                        continue;
                    }

                    item.HasDeleted = true;
                    item.DeleteByUser = user;
                    item.DeleteDate = DateTime.Now;

                    _itemDAL.Update(item);
                }


                // SEO rows with a null RefItem are compared as 0, so they are never matched by
                // real category ids.
                if (deleteSEOLink)
                    _seoDAL.Delete(e => e.CompanyId == companyId && ids.Contains(e.RefItem ?? 0));

                SaveChanges(companyId);
            }
        }

        /// <summary>
        /// Permanently deletes the company's categories in ids and then their image files. Ids that
        /// do not belong to the company are skipped. Errors are rethrown as ProviderException with
        /// the message only.
        /// </summary>
        public void Clear(List<int> ids, string user, int companyId)
        {
            try
            {
                var image = new List<string>();

                foreach (var id in ids)
                {
                    var category = _categoryDAL.GetAll().FirstOrDefault(e => e.Id == id && e.Item.CompanyId == companyId);

                    if (category != null)
                    {
                        // Image names are collected before the rows go, since the files can only
                        // be found by name after the delete.
                        image.Add(category.Image);

                        var item = _itemDAL.GetById(id);
                        // The category is attached to its Item before the Item is deleted.
                        item.Category = category;
                        _itemDAL.Delete(item);
                    }
                }

                // Files are removed only after the commit succeeds, so a failed delete keeps both
                // rows and images. A null image name yields the folder path, which File.Exists
                // reports as false.
                SaveChanges(companyId);

                var imagePath = string.Format(_imagePath, companyId);
                foreach (var f in image)
                {
                    if (System.IO.File.Exists(PhysicalPath(imagePath, f))) System.IO.File.Delete(PhysicalPath(imagePath, f));
                }
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }

        /// <summary>
        /// Takes categories out of the trash by clearing the deleted flag on their Items and
        /// recording the modifying user. Ids not found for this company are skipped. All changes
        /// are committed once at the end.
        /// </summary>
        public void Restore(List<int> ids, string user, int companyId)
        {
            foreach (var id in ids)
            {
                // A category whose parent is still deleted cannot come back first; the parent must
                // be restored before it.
                if (CheckForUndo(id))
                {
                    throw new ProviderException("Nhóm cha đang bị xóa, Phải phục hồi nhóm cha trước.");
                }

                var item = _itemDAL.Get(o => o.Id == id && o.CompanyId == companyId);
                if (item == null)
                {
                    continue;
                }

                item.HasDeleted = false;
                item.ModifyByUser = user;
                item.ModifyDate = DateTime.Now;

                _itemDAL.Update(item);
            }

            SaveChanges(companyId);
        }

        /// <summary>
        /// Recursively builds HTML option tags for the tree below parentId, starting from a flat
        /// list. Returns null when that node has no children, which is how each level knows whether
        /// a child has a subtree. Titles are HTML-encoded; ids are written unquoted.
        /// </summary>
        public string GenTagOption(IList<CategorySimpleDto> category, int? parentId, string space = "", bool group = false, bool selectParent = false, int selected = 0)
        {
            var subcats = category.Where(o => o.ParentId == parentId).ToList();
            if (subcats.Count == 0)
            {
                return null;
            }

            var list = string.Empty;

                foreach (var subcat in subcats)
                {
                    // Each level adds three non-breaking spaces, so a category two levels below
                    // the start is indented by six.
                    var tempSpace = space + "&nbsp;&nbsp;&nbsp;";
                    var subCategoryTag = GenTagOption(category, subcat.ID, tempSpace, group, selectParent, selected);
                    // With selectParent, the option marked selected is the one whose direct child
                    // has the selected id; otherwise it is the option whose own id equals
                    // selected.
                    var check =  selectParent ? (category.Any(o => o.ID == selected && o.ParentId == subcat.ID) ? "selected=selected" : string.Empty)
                                              : ((selected == subcat.ID) ? "selected=selected" : string.Empty);

                    // Group mode turns every category that has children into an optgroup label
                    // that cannot be chosen, and only leaves become options.
                    if (group)
                    {
                        if (subCategoryTag != null)
                        {
                            list += "<optgroup label='" + space + WebUtility.HtmlEncode(subcat.Title) + "'>";
                            list += subCategoryTag;
                            list += "</optgroup>";
                        }
                        else
                        {
                            list += "<option value=" + subcat.ID + " " + check + " >" + space + WebUtility.HtmlEncode(subcat.Title) + "</option>";
                        }
                    }
                    else
                    {
                        // Flat mode writes the parent option first and its indented subtree right
                        // after it.
                        list += "<option value=" + subcat.ID + " " + check + ">" + space + WebUtility.HtmlEncode(subcat.Title) + "</option>";

                        if (subCategoryTag != null)
                        {
                            list += subCategoryTag;
                        }
                    }
                }

            return list;
        }

        /// <summary>
        /// Returns every category type as id and name, with no company filter.
        /// </summary>
        public IList<CategoryTypeDto> GetCategoryTypeAll()
        {
            var categoryType = _categoryTypeDAL.GetAll();

            var results = categoryType.Select(type => new CategoryTypeDto()
                                                          {
                                                              Id = type.Id,
                                                              TypeName = type.TypeName
                                                          });

            return results.ToList();
        }

        /// <summary>
        /// Adds an SEO row for a category and clears the company's cached SEO links. The public
        /// path must be unique within the company, so a suffix is tried until a free one is found.
        /// </summary>
        private void InsertSEO(int refId, int companyId, string seoURL, string title, string description, string link, string user)
        {
            var number = 0;
            var exist = true;

            // The given path is checked first; if taken, the title-based path gets -0, then -1 and
            // so on, e.g. with the plain path and -0 both taken the row is saved with -1.
            while (exist)
            {
                exist = _seoDAL.GetAll().Any(e => e.CompanyId == companyId && e.SEOURL == seoURL);
                if (exist)
                    seoURL = ("/" + CALVARA.Library.Ultility.ConvertToUnSign(title) + "-" + (number++));
            }

            var seo = new SEO();
            // Both the routing target and the public path are stored in lower case.
            seo.URL = link.ToLower();
            seo.Title = title;
            seo.CreateDate = DateTime.Now;
            seo.CreateByUser = user;
            seo.CompanyId = companyId;
            // The title is reused as the meta keyword value.
            seo.MetaKeyWork = title;
            seo.MetaDescription = CALVARA.Library.Web.Ultility.DeleteHTMLTag(description);
            // HTML tags are removed before the 200-character cap.
            seo.MetaDescription = seo.MetaDescription.Length > 200 ? seo.MetaDescription.Substring(0, 200) : seo.MetaDescription;
            seo.SEOURL = seoURL.ToLower();
            seo.RefItem = refId;

            _seoDAL.Add(seo);

            SaveChanges();

            //Xoa cache khi thêm SEO
            new URL().ClearCache(SettingsManager.Constants.AppSEOLinkCache + companyId);
        }

        /// <summary>
        /// True when the category still has any non-deleted child category, article or product.
        /// Items already in the trash do not block deletion.
        /// </summary>
        private bool CheckForDel(int id)
        {
            var result = false;

            var category = _categoryDAL.GetAll().Where(o => o.ParentId == id).Where(o => o.Item.HasDeleted == false);
            if (category.Any())
            {
                result = true;
            }

            var article = _articleDAL.GetAllIncludeItem().Where(o => o.CategoryId == id).Where(o => o.Item.HasDeleted == false);
            if (article.Any())
            {
                result = true;
            }

            var product = _productDAL.GetAllIncludeItem().Where(o => o.CategoryId == id).Where(o => o.Item.HasDeleted == false);
            if (product.Any())
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// True when the category's parent exists and is flagged deleted; a category with no parent
        /// gives false.
        /// </summary>
        private bool CheckForUndo(int id)
        {
            var category = _categoryDAL.Get(c => c.Id == id);

            var parent = _categoryDAL.GetAll().Where(c => c.Id == category.ParentId).Where(c => c.Item.HasDeleted);

            return parent.Any();
        }

        /// <summary>
        /// Accepts only a non-empty name with no characters that are invalid in a file name, which
        /// includes path separators, and that is not made only of dots, e.g. ".." and "../a.png"
        /// are rejected.
        /// </summary>
        private static bool IsPlainFileName(string fileName)
        {
            return !string.IsNullOrEmpty(fileName)
                   && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                   && fileName.Trim('.').Length > 0;
        }

        /// <summary>
        /// Joins base directory, folder and file name with no separator added, so the configured
        /// folder path must supply its own slashes.
        /// </summary>
        private string PhysicalPath(string folderPath, string fileName)
        {
            return string.Format("{0}{1}{2}", _baseDir, folderPath, fileName);
        }

        /// <summary>
        /// Builds the public image URL on the store domain; an empty or null file name gives an
        /// empty string instead of a folder URL.
        /// </summary>
        private string VirtualPath(string folderPath, string fileName)
        {
            return string.IsNullOrEmpty(fileName) ? string.Empty : string.Format("{0}{1}{2}", _domainStore, folderPath, fileName);
        }
    }
}
