/*
 * Manages a company's colors and styles, plus the many-to-many links between them, with the image
 * files that belong to each record. Reads project entities into DTOs and attach a public URL per
 * image. Saves and deletes write entities through the data-access objects, call SaveChanges once,
 * and only then touch files on disk, so files change only after the database accepted the change.
 * Image folders come from settings as format strings filled with the company id. PhysicalPath and
 * VirtualPath join those folders onto the site's base directory or store domain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using CALVARA.DataAccessLayer;
using CALVARA.DataTransferObjects;
using CALVARA.Library;
using CALVARA.Library.FileHelpers;
using CALVARA.Library.Images;
using CALVARA.Library.Web;
using CALVARA.Entity;
using CALVARA.DataTransferObjects.Admin.Library;
using SettingsManager = CALVARA.Library.SettingsManager;
using Ultility = CALVARA.Library.Ultility;
using File = System.IO.File;

namespace CALVARA.Provider
{
    public class ColorStyleProvider : ProviderBase
    {
        /// <summary>
        /// The three data-access objects are built on the same DatabaseFactory from the base class;
        /// each method makes its changes through them and persists with one SaveChanges(companyId)
        /// call.
        /// </summary>
        private readonly IItemDAL _itemDAL;
        private readonly IColorDAL _colorDAL;
        private readonly IStyleDAL _styleDAL;
        /// <summary>
        /// These four settings are format strings whose {0} is replaced by the company id, giving
        /// one image folder per company.
        /// </summary>
        private readonly string _colorImageThumbPath;
        private readonly string _colorImageDetailPath;
        private readonly string _styleImageThumbPath;
        private readonly string _styleImageDetailPath;
        /// <summary>
        /// Supplies BaseDir for disk paths and DomainStore for public URLs.
        /// </summary>
        private readonly URL _url;

        public ColorStyleProvider(String connectionString = "")
            : base(connectionString)
        {
            //Set data again from App.DatabaseFactory
            _colorDAL = new ColorDAL(DatabaseFactory);
            _styleDAL = new StyleDAL(DatabaseFactory);
            _itemDAL = new ItemDAL(DatabaseFactory);

            _colorImageThumbPath = SettingsManager.AppSettings.ColorImageThumbPath;
            _colorImageDetailPath = SettingsManager.AppSettings.ColorImageDetailPath;
            _styleImageThumbPath = SettingsManager.AppSettings.StyleImageThumbPath;
            _styleImageDetailPath = SettingsManager.AppSettings.StyleImageDetailPath;
            _url = new URL();
        }

        #region==================== Color ====================

        /// <summary>
        /// Skip and Take page the result only when above zero; zero or negative means no paging.
        /// The Id ordering keeps pages stable: Skip 20, Take 10 returns the 21st to 30th colors by
        /// Id. Both image URLs are filled in after the query runs, because VirtualPath cannot be
        /// translated into the database query.
        /// </summary>
        public List<ColorDto> GetAllColor(int companyId, int Skip = 0, int Take = 0)
        {
            IQueryable<ColorDto> colors = _colorDAL.GetAll().Where(e=>e.Item.CompanyId == companyId).Select(entity => new ColorDto
                                                                          {
                                                                              Id = entity.Id,
                                                                              Description = entity.Description,
                                                                              Name = entity.Name,
                                                                              ImageName = entity.ImageName,
                                                                              Value =entity.Value
                                                                          }).OrderBy(o => o.Id);


            if (Skip > 0)
                colors = colors.Skip(Skip);
            if (Take > 0)
                colors = colors.Take(Take);

            var listColor = colors.ToList();

            // Formatting once, outside the loop, gives the company's folder that every color
            // shares.
            var imageThumbPath = string.Format(_colorImageThumbPath, companyId);
	        var imageDetailPath = string.Format(_colorImageDetailPath, companyId);
            foreach (var color in listColor)
            {
                color.ImageThumbPath = VirtualPath(imageThumbPath, color.ImageName);
                color.ImageDetailPath = VirtualPath(imageDetailPath, color.ImageName);
            }

            return listColor;
        }
        /// <summary>
        /// Inserts when no color with this Id exists for the company, otherwise updates it, and
        /// writes the new Id back to colorDto.Id. Any failure, including file errors after the
        /// save, is rethrown as ProviderException carrying only the message.
        /// </summary>
        public void SaveColor(ColorDto colorDto, int companyId, string userModify)
        {
            try
            {
                // Filtering on CompanyId as well means an Id from another company is not matched
                // and takes the insert path instead.
                var color = _colorDAL.GetAll().FirstOrDefault(e => e.Id == colorDto.Id && e.Item.CompanyId == companyId);

                if (color == null)
                {
                    color = new Color { Item = new Item() };
                    _colorDAL.Add(color);
                }
                else
                {
                    // On update the Item is reloaded by the same Id and attached, so the Item
                    // fields set below write to the existing row.
                    var item = _itemDAL.GetById(colorDto.Id);
                    color.Item = item;
                    _colorDAL.Update(color);
                }

                // A new file name is made only when image bytes arrive: the unsigned name, a dash,
                // a 12-digit yyMMddHHmmss timestamp, then the extension, e.g. "Red-" plus the
                // timestamp plus ".png". Without bytes the stored ImageName is kept.
                if (colorDto.ImageByte != null && colorDto.ImageByte.Length > 0)
                {
                    color.ImageName = string.Format("{0}-{1}{2}", Ultility.ConvertToUnSign(colorDto.Name), string.Format("{0:yyMMddHHmmss}", DateTime.Now), colorDto.ImageExtension);
                }

                color.Name = colorDto.Name;
                color.Description = colorDto.Description;
                color.Value = colorDto.Value;
                color.Item.CompanyId = companyId;
                color.Item.CreateByUser = userModify;
                // CreateDate and CreateByUser are set on every save, updates included.
                color.Item.CreateDate = DateTime.Now;
                color.Item.HasDeleted = false;
                color.Item.IsPublished = true;

                // Files are written only after this succeeds; if it throws, nothing on disk has
                // changed.
                SaveChanges(companyId);

                if (colorDto.ImageByte != null && colorDto.ImageByte.Length > 0)
                {
                    var imageThumbPath = string.Format(_colorImageThumbPath, companyId);
                    var imageDetailPath = string.Format(_colorImageDetailPath, companyId);  
                    // GetFileName strips any folder part, so the DTO may carry either a bare name
                    // or a full path or URL of the previous image.
                    var oldImageName = Path.GetFileName(colorDto.ImageName);

                    // PhysicalPath with an empty file name gives the folder itself, which is
                    // created before the file is written.
                    IOStream.CreateFolder(PhysicalPath(imageDetailPath, ""));
                    IOStream.SaveByteArrayToFile(PhysicalPath(imageDetailPath, color.ImageName), colorDto.ImageByte);

                    if (File.Exists(PhysicalPath(imageDetailPath, oldImageName)))
                        File.Delete(PhysicalPath(imageDetailPath, oldImageName));

                    IOStream.CreateFolder(PhysicalPath(imageThumbPath, ""));
                    // The thumbnail is produced from the detail file just saved, so the detail
                    // write must come first.
                    new ResizeImage().Resize(PhysicalPath(imageDetailPath, color.ImageName), PhysicalPath(imageThumbPath, color.ImageName), 150);

                    if (File.Exists(PhysicalPath(imageThumbPath, oldImageName)))
                        File.Delete(PhysicalPath(imageThumbPath, oldImageName));
                }

                colorDto.Id = color.Id;
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }

        /// <summary>
        /// Deletes each listed color that belongs to the company; Ids not found or owned by another
        /// company are skipped silently. Image names are collected first and files removed only
        /// after SaveChanges succeeds.
        /// </summary>
        public void DeleteColor(List<int> listId, int companyId)
        {
            try
            {
                var imageNames = new List<string>();

                foreach (var id in listId)
                {
                    var entity = _colorDAL.GetAll().FirstOrDefault(e => e.Id == id && e.Item.CompanyId == companyId);

                    if (entity != null)
                    {
                        // The owning Item is the record deleted, with the color attached through
                        // item.Color.
                        var item = _itemDAL.GetById(id);
                        item.Color = entity;
                        _itemDAL.Delete(item);

                        imageNames.Add(entity.ImageName);
                    }
                }
                SaveChanges(companyId);

                // delete the images of the removed colors
                var imageThumbPath = string.Format(_colorImageThumbPath, companyId);
                var imageDetailPath = string.Format(_colorImageDetailPath, companyId);

                // File.Exists guards each delete, so a color with no image or an already missing
                // file does not throw.
                foreach (var imageName in imageNames)
                {
                    if (File.Exists(PhysicalPath(imageDetailPath, imageName)))
                        File.Delete(PhysicalPath(imageDetailPath, imageName));

                    if (File.Exists(PhysicalPath(imageThumbPath, imageName)))
                        File.Delete(PhysicalPath(imageThumbPath, imageName));
                }
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }

        #endregion

        #region==================== Style ====================

        /// <summary>
        /// Same query, paging and URL filling as GetAllColor, for styles, which carry no Value.
        /// </summary>
        public List<StyleDto> GetAllStyle(int companyId, int Skip = 0, int Take = 0)
        {
            IQueryable<StyleDto> styles = _styleDAL.GetAll().Where(e=>e.Item.CompanyId == companyId).Select(entity => new StyleDto
            {
                Id = entity.Id,
                Description = entity.Description,
                Name = entity.Name,
                ImageName = entity.ImageName
            }).OrderBy(o => o.Id);


            if (Skip > 0)
                styles = styles.Skip(Skip);
            if (Take > 0)
                styles = styles.Take(Take);

            var listStyle = styles.ToList();
            var imageThumbPath = string.Format(_styleImageThumbPath, companyId);
            var imageDetailPath = string.Format(_styleImageDetailPath, companyId);
            foreach (var style in listStyle)
            {
                style.ImageThumbPath = VirtualPath(imageThumbPath, style.ImageName);
                style.ImageDetailPath = VirtualPath(imageDetailPath, style.ImageName);
            }

            return listStyle;
        }

        /// <summary>
        /// Mirrors SaveColor for styles: insert or update scoped to the company, optional new image
        /// named from the unsigned name and timestamp, files written after SaveChanges, and the Id
        /// written back to styleDto.Id.
        /// </summary>
        public void SaveStyle(StyleDto styleDto, string userModify, int companyId)
        {
            try
            {
                var style = _styleDAL.GetAll().FirstOrDefault(e=>e.Id == styleDto.Id && e.Item.CompanyId == companyId);

                if (style == null)
                {
                    style = new Style { Item = new Item() };
                    _styleDAL.Add(style);
                }
                else
                {
                    // Reloads the Item by the style's Id so the Item fields below update the
                    // existing row.
                    var item = _itemDAL.GetById(styleDto.Id);
                    style.Item = item;
                    _styleDAL.Update(style);
                }

                if (styleDto.ImageByte != null && styleDto.ImageByte.Length > 0)
                {
                    style.ImageName = string.Format("{0}-{1}{2}", Ultility.ConvertToUnSign(styleDto.Name), string.Format("{0:yyMMddHHmmss}", DateTime.Now), styleDto.ImageExtension);
                }

                style.Name = styleDto.Name;
                style.Description = styleDto.Description;
                style.Item.CompanyId = companyId;
                style.Item.CreateByUser = userModify;
                style.Item.CreateDate = DateTime.Now;
                style.Item.HasDeleted = false;
                style.Item.IsPublished = true;

                SaveChanges(companyId);

                if (styleDto.ImageByte != null && styleDto.ImageByte.Length > 0)
                {
                    var imageThumbPath = string.Format(_styleImageThumbPath, companyId);
                    var imageDetailPath = string.Format(_styleImageDetailPath, companyId);
                    // Old files are deleted only after the new detail file is saved and the
                    // thumbnail is resized from it.
                    var oldImageName = Path.GetFileName(styleDto.ImageName);

                    IOStream.CreateFolder(PhysicalPath(imageDetailPath, ""));
                    IOStream.SaveByteArrayToFile(PhysicalPath(imageDetailPath, style.ImageName), styleDto.ImageByte);

                    if (File.Exists(PhysicalPath(imageDetailPath, oldImageName)))
                        File.Delete(PhysicalPath(imageDetailPath, oldImageName));

                    IOStream.CreateFolder(PhysicalPath(imageThumbPath, ""));
                    new ResizeImage().Resize(PhysicalPath(imageDetailPath, style.ImageName), PhysicalPath(imageThumbPath, style.ImageName), 150);

                    if (File.Exists(PhysicalPath(imageThumbPath, oldImageName)))
                        File.Delete(PhysicalPath(imageThumbPath, oldImageName));
                }

                styleDto.Id = style.Id;
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }

        /// <summary>
        /// Mirrors DeleteColor: unmatched Ids are skipped, Items are deleted with the style
        /// attached, and image files are removed only after the database save.
        /// </summary>
        public void DeleteStyle(List<int> Ids, int companyId)
        {
            {
                try
                {
                    var imageNames = new List<string>();

                    foreach (var id in Ids)
                    {
                        var entity = _styleDAL.GetAll().FirstOrDefault(e => e.Id == id && e.Item.CompanyId == companyId);

                        if (entity != null)
                        {
                            var item = _itemDAL.GetById(id);
                            item.Style = entity;
                            _itemDAL.Delete(item);

                            imageNames.Add(entity.ImageName);
                        }
                    }
                    SaveChanges(companyId);

                    // delete the images of the removed styles
                    var imageThumbPath = string.Format(_styleImageThumbPath, companyId);
                    var imageDetailPath = string.Format(_styleImageDetailPath, companyId);

                    foreach (var imageName in imageNames)
                    {
                        if (File.Exists(PhysicalPath(imageDetailPath, imageName)))
                            File.Delete(PhysicalPath(imageDetailPath, imageName));

                        if (File.Exists(PhysicalPath(imageThumbPath, imageName)))
                            File.Delete(PhysicalPath(imageThumbPath, imageName));
                    }
                }
                catch (Exception ex)
                {
                    throw new ProviderException(ex.Message);
                }
            }

        }

        #endregion

        #region==================== Color Style ====================

        /// <summary>
        /// Returns one row per linked color and style pair across all companies, since no company
        /// filter is applied. Colors with no styles yield no rows.
        /// </summary>
        public IList<ColorStyleDto> GetAllColorStyle()
        {
            // ToList loads colors with their Styles first, so the pairing below runs in memory.
            var colors = _colorDAL.GetAllIncludeStyle().ToList();
            var colorStyles = from color in colors
                              from style in color.Styles
                              select new ColorStyleDto
                              {
                                  ColorId = color.Id,
                                  ColorName = color.Name,
                                  StyleId = style.Id,
                                  StyleName = style.Name
                              };

            return colorStyles.ToList();
        }

        /// <summary>
        /// Replaces the company's whole color-style matrix with the pairs in Dots. Each dot is
        /// "colorId-styleId", so "3-7" links color 3 to style 7. Links absent from Dots are
        /// removed, and an empty array clears every link.
        /// </summary>
        public void UpdateMatrixColorStyle(string[] Dots, string User, int companyId)
        {
            try
            {
                var listColorId = new List<int>();
                var newDictionaryColor = new Dictionary<int, Color>();
                // This stays a query, so it is evaluated again on each loop and First call below.
                var companyColors = _colorDAL.GetAllIncludeStyle().Where(e => e.Item.CompanyId == companyId);

                // Clearing every existing link first makes the saved result match Dots exactly
                // rather than adding to old links.
                foreach (var color in companyColors.Where(color => color.Styles.Count > 0))
                {
                    color.Styles.Clear();
                }
                foreach (var dot in Dots)
                {
                    var arrayString = dot.Split('-');
                    // A non-numeric part makes Convert.ToInt32 throw, and a dot without a dash
                    // makes arrayString[1] throw; both become ProviderException and nothing is
                    // saved.
                    var colorId = Convert.ToInt32(arrayString[0]);
                    var styleId = Convert.ToInt32(arrayString[1]);

                    // Each color is looked up once and cached, so later dots for the same color
                    // add to the same Styles collection.
                    if (!listColorId.Contains(colorId))
                    {
                        // First throws when the color is not the company's, aborting the whole
                        // update before SaveChanges.
                        var color = companyColors.First(e => e.Id == colorId);
                        listColorId.Add(colorId);
                        newDictionaryColor[colorId] = color;
                    }

                    // The style must also belong to the company, or First throws and the update is
                    // abandoned.
                    newDictionaryColor[colorId].Styles.Add(_styleDAL.GetAll().First(e => e.Id == styleId && e.Item.CompanyId == companyId));
                }
                SaveChanges(companyId);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }
  
        #endregion

        #region "Url by .Net4"

        /// <summary>
        /// Joins base directory, folder and file with no separator, so configured folders must
        /// carry their own leading and trailing slashes.
        /// </summary>
        private string PhysicalPath(string folderPath, string fileName)
        {
            return string.Format("{0}{1}{2}", _url.BaseDir, folderPath, fileName);
        }

        private string VirtualPath(string folderPath, string fileName)
        {
            // A null or empty file name yields an empty string rather than a bare folder URL, so
            // records without an image get no link.
            return string.IsNullOrEmpty(fileName) ? string.Empty : string.Format("{0}{1}{2}", _url.DomainStore, folderPath, fileName);
        }

        #endregion
    }
}
