/*
 * Manages templates through their life cycle: listing soft-deleted ones, reading one, creating or
 * updating one with its preview image, soft-deleting and restoring, purging for good, and toggling
 * the public flag. Each template is tied to company 2 through a CompanyTemplate row, a
 * "localhost:port" CompanyDomain and a TemplateConfig, where the port is every digit of the
 * template name joined in order. Creating, restoring and soft-deleting add or remove these three
 * records together. Every write method stages its changes through the DAL objects and then commits
 * them with a single SaveChanges call. Image files on disk are written or removed only after that
 * commit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using CALVARA.DataAccessLayer;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.DataSource;
using CALVARA.DataTransferObjects.Admin.template;
using CALVARA.Entity;
using CALVARA.Library;
using CALVARA.Library.FileHelpers;
using CALVARA.Library.Images;
using CALVARA.Library.Web;
using Ultility = CALVARA.Library.Ultility;
using File = System.IO.File;

namespace CALVARA.Provider
{
    public partial class TemplateProvider : ProviderBase
    {
        #region Load Data Recyclebin

        /// <summary>
        /// Returns soft-deleted templates, newest name first, with thumbnail URLs; totalPage
        /// receives the full count of deleted rows before paging, not a number of pages.
        /// </summary>
        public IList<TemplateDto> GetRecycleBin(out int totalPage, int skip = 0, int take = 0)
        {
            var query = _templateDAL.GetMany(c => c.HasDeleted).Select(o => new TemplateDto
            {
                TemplateName = o.TemplateName,
                ImageName = o.ImageName,
                CreateByUser = o.CreateByUser,
                CreateDate = o.CreateDate,
                DeleteByUser = o.DeleteByUser
            });

            // The count runs on the unpaged query, so callers can page through the whole set with
            // it.
            totalPage = query.Count();

            // Ordering must come before Skip/Take so every page is cut from the same stable
            // sequence.
            query = query.OrderByDescending(o => o.TemplateName);

            // A skip or take of zero or less leaves that step out, so the default call returns
            // every deleted template.
            if (skip > 0)
                query = query.Skip(skip);

            if (take > 0)
                query = query.Take(take);

            var result = query.ToList();
            // ImagePath is filled in memory after ToList because VirtualPath cannot run inside the
            // projected query; it points into the thumbnail folder.
            result.ForEach(dto => dto.ImagePath = VirtualPath(_imagePathThums, dto.ImageName));

            return result;
        }

        /// <summary>
        /// Looks up a template by exact name, deleted or not, and returns null when none matches.
        /// </summary>
        public TemplateDto GetSingle(string TemplateName)
        {
            // A null Using value is read as false so the DTO always carries a plain flag.
            IQueryable<TemplateDto> query = _templateDAL.GetMany(c => c.TemplateName == TemplateName).Select(o => new TemplateDto
            {
                TemplateName = o.TemplateName,
                ImageName = o.ImageName,
                HasDeleted = o.HasDeleted,
                IsPublic = o.IsPublic,
                IsPublished = o.IsPublished,
                Using = o.Using ?? false
            });

            TemplateDto templateDto = query.FirstOrDefault();

            // The detail-size image folder is used here, unlike the recycle-bin list, which uses
            // thumbnails.
            if (templateDto != null)
                templateDto.ImagePath = VirtualPath(_imagePathDetails, templateDto.ImageName);

            return templateDto;
        }

        #endregion

        #region Save Data

        /// <summary>
        /// Creates the template if its name is new, otherwise clears its deleted flag, then applies
        /// flags, optional copies and an uploaded image; an empty or null TemplateName makes the
        /// call do nothing.
        /// </summary>
        public void Save(TemplateDto dto, string Username, string templateCopyDefine = "", string templateCopyConfig = "")
        {
            if (!String.IsNullOrEmpty(dto.TemplateName))
            {
                // The template name is the key, so an existing soft-deleted template is brought
                // back rather than duplicated.
                Template template = _templateDAL.GetById(dto.TemplateName);

                if (template == null)
                {
                    template = new Template();
                    template.CreateDate = DateTime.Now;
                    template.CreateByUser = Username;
                    template.HasDeleted = false;
                    template.TemplateName = dto.TemplateName;

                    _templateDAL.Add(template);

                    // Every digit in the name is joined to form the port, so "Shop8081" gives
                    // "8081" and "A1B2" gives "12"; a name with no digits leaves port empty and
                    // Convert.ToInt32 then throws.
                    string port = string.Empty;
                    int digit;
                    foreach (var character in template.TemplateName)

                        if (int.TryParse(character.ToString(), out digit))
                        {
                            port += character;
                        }

                    int portNumber = Convert.ToInt32(port);
                    // Company 2 is the company every template is attached to; the domain and
                    // config added below use the derived port, e.g. "localhost:8081".
                    var companyDefault = _companyDAL.GetById(2);
                    companyDefault.CompanyTemplates.Add(new CompanyTemplate { TemplateName = template.TemplateName });
                    companyDefault.CompanyDomains.Add(new CompanyDomain { Domain = "localhost:" + portNumber });
                    companyDefault.TemplateConfigs.Add(new TemplateConfig
                    {
                        DomainName = "localhost:" + portNumber,
                        TemplateName = template.TemplateName,
                        FromDate = 0,
                        ToDate = 6,
                        CreateByUser = Username,
                        CreateDate = DateTime.Now
                    });
                    _companyDAL.Update(companyDefault);
                }
                else
                {
                    // Saving an existing template always undeletes it, even if it was in the
                    // recycle bin.
                    template.HasDeleted = false;
                    _templateDAL.Update(template);
                }

                // The old image name is kept so its files can be removed once the new image is
                // stored.
                string previousImageName = template.ImageName;

                // A new name is only generated when bytes were uploaded; otherwise the existing
                // image stays in place.
                if (dto.ImageByte != null && dto.ImageByte.Length > 0)
                {
                    // The file name is the unsigned template name plus a yyMMddHHmmss stamp and
                    // the upload's extension.
                    template.ImageName = String.Format("{0}-{1}{2}", Ultility.ConvertToUnSign(dto.TemplateName), String.Format("{0:yyMMddHHmmss}", DateTime.Now), dto.ImageExtension);
                }

                template.IsPublic = dto.IsPublic;
                template.IsPublished = dto.IsPublished;
                // The copy helpers run only when the source argument starts with "T"; the default
                // empty string skips them.
                if (templateCopyDefine.StartsWith("T"))
                    CopyTemplateDefine(template, templateCopyDefine);
                if (templateCopyConfig.StartsWith("T"))
                    CopyTemplateConfig(template, templateCopyConfig, Username);

                // The database commit happens before any file is written, so a failed commit
                // leaves the disk untouched.
                SaveChanges(0, true, true);

                if (dto.ImageByte != null && dto.ImageByte.Length > 0)
                {
                    IOStream.CreateFolder(PhysicalPath(_imagePathDetails, ""));
                    IOStream.SaveByteArrayToFile(PhysicalPath(_imagePathDetails, template.ImageName), dto.ImageByte);
                    // The old files are removed only when a previous name existed and differs from
                    // the new one, so the file just written is never deleted.
                    bool hasPreviousImage = !String.IsNullOrEmpty(previousImageName) && previousImageName != template.ImageName;
                    if (hasPreviousImage && File.Exists(PhysicalPath(_imagePathDetails, previousImageName))) File.Delete(PhysicalPath(_imagePathDetails, previousImageName));

                    IOStream.CreateFolder(PhysicalPath(_imagePathThums, ""));
                    // The thumbnail is produced from the saved detail image, with 448 passed as
                    // the resize target.
                    new ResizeImage().Resize(PhysicalPath(_imagePathDetails, template.ImageName), PhysicalPath(_imagePathThums, template.ImageName), 448);
                    if (hasPreviousImage && File.Exists(PhysicalPath(_imagePathThums, previousImageName))) File.Delete(PhysicalPath(_imagePathThums, previousImageName));
                }
            }
        }

        /// <summary>
        /// Clears the deleted flag on each named template and attaches it again to company 2 with
        /// its localhost domain and config, all committed together.
        /// </summary>
        public void Resore(List<string> TemplateName, string userName)
        {
            try
            {
                foreach (var item in TemplateName)
                {
                    // The company records below are added whether or not a template row was found
                    // for this name.
                    var data = _templateDAL.GetMany(c => c.TemplateName == item);

                    //khôi phục
                    if (data.FirstOrDefault() != null)
                    {
                        data.FirstOrDefault().HasDeleted = false;
                        _templateDAL.Update(data.FirstOrDefault());
                    }

                    // Same digit-joining rule as in Save; a name without digits throws here and
                    // the error is rethrown as a ProviderException.
                    string port = string.Empty;
                    int digit;
                    foreach (var character in item)
                        if (int.TryParse(character.ToString(), out digit))
                        {
                            port += character;
                        }

                    int portNumber = Convert.ToInt32(port);
                    var companyDefault = _companyDAL.GetById(2);
                    companyDefault.CompanyTemplates.Add(new CompanyTemplate { TemplateName = item });
                    companyDefault.CompanyDomains.Add(new CompanyDomain { Domain = "localhost:" + portNumber });
                    companyDefault.TemplateConfigs.Add(new TemplateConfig
                    {
                        DomainName = "localhost:" + portNumber,
                        TemplateName = item,
                        FromDate = 0,
                        ToDate = 6,
                        CreateByUser = userName,
                        CreateDate = DateTime.Now
                    });
                    _companyDAL.Update(companyDefault);
                }

                // One commit covers the whole list, so an exception part way through leaves none
                // of the batch saved by this call.
                SaveChanges(0, true, true);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }
        #endregion

        #region Delete Data
        /// <summary>
        /// Soft-deletes each named template and removes its company 2 links, refusing when any
        /// other company still uses it.
        /// </summary>
        public void Delete(List<string> TemplateName, string UserName)
        {

            try
            {
                foreach (var item in TemplateName)
                {
                    Template objDeleted = _templateDAL.GetById(item);
                    if (objDeleted != null)
                    {
                        // kiểm tra nếu thiết kế được sử dụng chờ user xóa trước đó thì sẽ k cho xóa
                        var companyTemplates = _companyTemplateDAL.GetMany(c => c.TemplateName.ToLower() == item.ToLower());
                        // Name comparison here ignores case; a link from any company other than 2
                        // blocks the delete.
                        if (companyTemplates.Any(c => c.CompanyId != 2))
                        {
                            // This exception is caught below and rethrown as a new
                            // ProviderException with the same message, and SaveChanges for the
                            // batch is never reached.
                            throw new ProviderException(_languageHelper["DeleteTemplateUsing"]);
                        }


                        // The row is kept and only marked, so it appears in GetRecycleBin and can
                        // be restored.
                        objDeleted.HasDeleted = true;
                        objDeleted.DeleteByUser = UserName;
                        objDeleted.DeleteDate = DateTime.Now;
                        _templateDAL.Update(objDeleted);

                        #region Nếu sử dụng
                        string port = string.Empty;
                        int digit;
                        foreach (var character in objDeleted.TemplateName)
                            if (int.TryParse(character.ToString(), out digit))
                            {
                                port += character;
                            }

                        int portNumber = Convert.ToInt32(port);

                        var companyDefault = _companyDAL.GetById(2);// get công ty mặc định

                        // The template link is matched by name, while the domain and config below
                        // are matched by the port-based domain string.
                        CompanyTemplate templateDelete = companyDefault.CompanyTemplates.FirstOrDefault(c => c.TemplateName == objDeleted.TemplateName);
                        companyDefault.CompanyTemplates.Remove(templateDelete);

                        CompanyDomain domainTempDelete = companyDefault.CompanyDomains.FirstOrDefault(c => c.Domain == "localhost:" + portNumber);
                        companyDefault.CompanyDomains.Remove(domainTempDelete);

                        TemplateConfig config = companyDefault.TemplateConfigs.FirstOrDefault(c => c.DomainName == "localhost:" + portNumber);
                        companyDefault.TemplateConfigs.Remove(config);

                        _companyDAL.Update(companyDefault);

                        #endregion
                    }
                }


                // Names with no matching template are skipped, and all changes commit in one call.
                SaveChanges(0, true, true);
            }

            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }

        /// <summary>
        /// Removes template rows for good and then deletes their detail and thumbnail image files.
        /// </summary>
        public void Delete(List<string> TemplateName)
        {
            try
            {
                // Image names are collected first because the rows are gone after the delete is
                // committed.
                var ListImageNameDelete = new List<string>();

                foreach (var item in TemplateName)
                {
                    Template o = _templateDAL.GetById(item);
                    if (o != null)
                    {
                        ListImageNameDelete.Add(o.ImageName);
                        _templateDAL.Delete(o);
                    }
                }

                SaveChanges(0, true, true);

                // Files are removed only after the commit succeeds; each is checked for existence
                // first, so missing files are passed over.
                foreach (var item in ListImageNameDelete)
                {
                    if (File.Exists(PhysicalPath(_imagePathDetails, item))) File.Delete(PhysicalPath(_imagePathDetails, item));
                    if (File.Exists(PhysicalPath(_imagePathThums, item))) File.Delete(PhysicalPath(_imagePathThums, item));
                }
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }
        #endregion

        #region Change Public
        /// <summary>
        /// Sets the public flag of one template; a missing template or a public template whose
        /// Using flag is true causes an exception.
        /// </summary>
        public void ChangePublic(string templateName, bool changed)
        {
            try
            {
                Template template = _templateDAL.Get(c => c.TemplateName == templateName);
                if (template == null) throw new ProviderException("this template does not exist");
                // A null Using counts as not in use, so such a template can still be changed.
                if (template.IsPublic && (template.Using ?? false)) throw new ProviderException("this private template has using");
                template.IsPublic = changed;
                _templateDAL.Update(template);

                SaveChanges(0, true, true);
            }
            catch (Exception e)
            {
                // Every failure, including the two ProviderExceptions above, reaches the caller as
                // a new ProviderException with the same message.
                throw new ProviderException(e.Message);
            }
        }
        #endregion
    }
}
