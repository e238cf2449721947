/*
 * Manages items for one company at a time: publishing, ordering, soft and hard deletion, bulk
 * creation from uploaded bytes, and the images attached to items. Each public method finds
 * entities through the item and item-image DALs, changes them, and then calls the inherited
 * SaveChanges, passing companyId in most cases. Item lookups use the same company filter, so an
 * item with a null CompanyId is shared and any company may change it. File-handling methods pair
 * each saved row with files on disk. They place those files under folder constants from Constants,
 * resolved through URL.PhysicalPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVARA.DataAccessLayer;
using CALVARA.Entity;
using System.Collections;
using CALVARA.Library.SettingsManager;
using CALVARA.Library.Web;
using CALVARA.Library.FileHelpers;
using System.IO;
using CALVARA.DataTransferObjects.Admin;
using CALVARA.Library.Images;
using CALVARA.Library;
using File = System.IO.File;
using Ultility = CALVARA.Library.Ultility;

namespace CALVARA.Provider
{
    public class ItemProvider : ProviderBase
    {
        private readonly IItemDAL _itemDAL;
        private readonly IItemImageDAL _itemImageDAL;
        private readonly ISupportOnlineDAL _supportOnline;
        private readonly URL _url;
        /// <summary>
        /// Format strings filled with the caller's companyId on every use, so each company gets its
        /// own detail and thumbnail image folder.
        /// </summary>
        private readonly string _imageItemDetailPath;
        private readonly string _imageItemThumbPath;
        /// <summary>
        /// The connection string goes to ProviderBase, and all three DALs are built from the
        /// DatabaseFactory that the base exposes.
        /// </summary>
        public ItemProvider(string connectionString = "")
            : base(connectionString)
        {
            _itemDAL = new ItemDAL(DatabaseFactory);
            _itemImageDAL = new ItemImageDAL(DatabaseFactory);
            _supportOnline = new SupportOnlineDAL(DatabaseFactory);
            _imageItemDetailPath = Constants.LinkItemDetailImage;
            _imageItemThumbPath = Constants.LinkItemThumbImage;
            _url = new URL();
        }
        /// <summary>
        /// Missing or foreign ids are skipped without error. Matching items are changed in place
        /// without an Update call, and one SaveChanges after the loop covers every id. Any failure
        /// is rethrown as a ProviderException that carries only the original message, not the inner
        /// exception.
        /// </summary>
        public void ChangePublishList(List<int> ids, bool publish, int companyId, string userModify)
        {
            try
            {
                foreach (int id in ids)
                {
                    var o = _itemDAL.Get(o => o.Id == id && (o.CompanyId == null || o.CompanyId == companyId));
                    if (o == null) continue;
                    o.IsPublished = publish;
                    o.ModifyDate = DateTime.Now;
                    o.ModifyByUser = userModify;
                }

                SaveChanges(companyId);
            }
            catch (Exception ex)
            {

                throw new ProviderException(ex.Message);
            }


        }
        /// <summary>
        /// If no item matches, nothing is changed, but SaveChanges still runs. Exceptions are
        /// wrapped in ProviderException with the message only.
        /// </summary>
        public void ChangePublish(int id, bool publish, int companyId, string userModify)
        {
            try
            {
                var o = _itemDAL.Get(o => o.Id == id && (o.CompanyId == null || o.CompanyId == companyId));
                if (o != null)
                {
                    o.IsPublished = publish;
                    o.ModifyDate = DateTime.Now;
                    o.ModifyByUser = userModify;
                }

                SaveChanges(companyId);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }

        }
        /// <summary>
        /// Up adds 1 to Orders and Down subtracts 1, so Orders 5 becomes 6 or 4. Orders is not
        /// clamped, so Down on 0 gives -1. Any other Order value leaves Orders as it is but still
        /// stamps the modify date and user.
        /// </summary>
        public void ChangeOrder(int id, Order order, int companyId, string userModify)
        {
            try
            {
                var o = _itemDAL.Get(o => o.Id == id && (o.CompanyId == null || o.CompanyId == companyId));
                if (o != null)
                {
                    switch (order)
                    {
                        case Order.Up:
                            o.Orders = o.Orders + 1;
                            break;
                        case Order.Down:
                            o.Orders = o.Orders - 1;
                            break;
                    }
                    o.ModifyDate = DateTime.Now;
                    o.ModifyByUser = userModify;
                }
                SaveChanges(companyId);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }

        }
        /// <summary>
        /// Soft delete or restore: only the HasDeleted flag and the delete stamps change, and the
        /// row stays. SaveChanges runs once per id inside the loop, so ids handled before a failure
        /// stay saved. The method then returns false and swallows the exception.
        /// </summary>
        public bool ChangeDeleteStatusList(List<int> ids, bool delete, int companyId, string userModify)
        {
            try
            {
                foreach (int id in ids)
                {
                    var o = _itemDAL.Get(o => o.Id == id && (o.CompanyId == null || o.CompanyId == companyId));
                    if (o == null) continue;
                    o.HasDeleted = delete;
                    o.DeleteDate = DateTime.Now;
                    o.DeleteByUser = userModify;

                    _itemDAL.Update(o);
                    SaveChanges(companyId);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Same soft-delete flagging as the list version for a single id. An unknown id still
        /// returns true. Here SaveChanges is called without companyId.
        /// </summary>
        public bool ChangeDeleteStatus(int id, bool delete, int companyId, string userModify)
        {
            try
            {
                var o = _itemDAL.Get(o => o.Id == id && (o.CompanyId == null || o.CompanyId == companyId));
                if (o != null)
                {
                    o.HasDeleted = delete;
                    o.DeleteByUser = userModify;
                    o.DeleteDate = DateTime.Now;
                    _itemDAL.Update(o);
                }
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Hard delete, unlike the HasDeleted flag used above. Unmatched ids are ignored, all
        /// deletions are saved together, and any exception turns into a false return.
        /// </summary>
        public bool Deletes(List<int> ids, int companyId)
        {
            try
            {
                foreach (int id in ids)
                {
                    var o = _itemDAL.Get(o => o.Id == id && (o.CompanyId == null || o.CompanyId == companyId));
                    if (o != null)
                    {
                        _itemDAL.Delete(o);
                    }
                }
                SaveChanges(companyId);
                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Creates one published item per usable entry in images, pairing images[i] with
        /// extensions[i]. The two lists must be non-null and the same length, or a
        /// ProviderException is thrown. There is no try/catch here, so IO and save errors propagate
        /// unwrapped.
        /// </summary>
        public void QuickSave(string type, int category, IList<byte[]> images, IList<string> extensions,
            string title, string description, string language, int companyId, string user)
        {
            if (extensions == null || images == null || extensions.Count != images.Count)
                throw new ProviderException("Lỗi hình ảnh");
            // One URL instance resolves every physical folder used in the loop.
            var urlPhysical = new URL();
            for (int i = 0; i < images.Count; i++)
            {
                // titlen restarts from title on each pass, so the numeric suffix added below never
                // builds up across entries.
                var titlen = title;
                // Entries with a null extension or null/empty bytes are skipped, and no item is
                // added for them.
                if (extensions[i] != null && images[i] != null && images[i].Length > 0)
                {

                    // Every new item is created published and not deleted, with Orders 30.
                    var item = new Item
                    {
                        CompanyId = companyId,
                        CreateByUser = user,
                        CreateDate = DateTime.Now,
                        HasDeleted = false,
                        IsPublished = true,
                        Orders = 30
                    };

                    // The file name uses the zero-based index and the title uses the one-based
                    // one. For title "Summer trip", i = 0 and ".jpg", the file is
                    // "Summer_trip0.jpg" and the title becomes "Summer trip1". A null title throws
                    // here.
                    string fileName = ToFileName(titlen.Replace(" ", "_") + i + extensions[i]);
                    titlen = titlen + (i + 1);
                    // The type code decides which folder receives the bytes and which child entity
                    // is attached to the item. For an unmatched code, no file is written and the
                    // item is added with no child entity.
                    switch (type)
                    {
                        case "ALA":
                            string dirAudio = urlPhysical.PhysicalPath(Constants.LinkAudioFile);
                            IOStream.CreateFolder(dirAudio);
                            // In every branch, an existing file of the same name is deleted first,
                            // so a re-upload with the same title and index replaces the old file.
                            if (File.Exists(dirAudio + fileName))
                                File.Delete(dirAudio + fileName);
                            IOStream.SaveByteArrayToFile(dirAudio + fileName, images[i]);
                            // The FileAudio instance marks the File as audio. The other branches
                            // use FileVideo or FileDocument the same way, and "ALI" attaches none.
                            item.File = new CALVARA.Entity.File
                                    {
                                        CategoryId = category,
                                        FileName = fileName,
                                        Size = images[i].Length,
                                        FileAudio = new FileAudio()
                                    };
                            item.File.FileLanguages.Add(new FileLanguage {
                                LanguageId = language, 
                                Title = titlen,
                                Description=description
                            });
                            break;
                        case "ALI":
                            // The same bytes are written unchanged to both the thumbnail and the
                            // detail folders; no resizing happens here.
                            string dirThumbFile = urlPhysical.PhysicalPath(Constants.LinkPictureThumbFile);
                            IOStream.CreateFolder(dirThumbFile);
                            if (File.Exists(dirThumbFile + fileName))
                                File.Delete(dirThumbFile + fileName);
                            IOStream.SaveByteArrayToFile(dirThumbFile + fileName, images[i]);
                            string dirDetailFile = urlPhysical.PhysicalPath(Constants.LinkPictureDetailFile);
                            IOStream.CreateFolder(dirDetailFile);
                            if (File.Exists(dirDetailFile + fileName))
                                File.Delete(dirDetailFile + fileName);
                            IOStream.SaveByteArrayToFile(dirDetailFile + fileName, images[i]);
                            item.File = new CALVARA.Entity.File
                            {
                                CategoryId = category,
                                FileName = fileName,
                                Size = images[i].Length
                            };
                            item.File.FileLanguages.Add(new FileLanguage
                            {
                                LanguageId = language,
                                Title = titlen,
                                Description = description
                            });
                            break;
                        case "ALV":
                            string dirVideo = urlPhysical.PhysicalPath(Constants.LinkVideoFile);
                            IOStream.CreateFolder(dirVideo);
                            if (File.Exists(dirVideo + fileName))
                                File.Delete(dirVideo + fileName);
                            IOStream.SaveByteArrayToFile(dirVideo + fileName, images[i]);
                            item.File = new CALVARA.Entity.File
                            {
                                CategoryId = category,
                                FileName = fileName,
                                Size = images[i].Length,
                                FileVideo = new FileVideo()
                            };
                            item.File.FileLanguages.Add(new FileLanguage
                            {
                                LanguageId = language,
                                Title = titlen,
                                Description = description
                            });
                            break;
                        case "DOC":
                            string dirDocument = urlPhysical.PhysicalPath(Constants.LinkDocumentFile);
                            IOStream.CreateFolder(dirDocument);
                            if (File.Exists(dirDocument + fileName))
                                File.Delete(dirDocument + fileName);
                            IOStream.SaveByteArrayToFile(dirDocument + fileName, images[i]);
                            // Only documents record the extension on the child entity, taken from
                            // the same index as the bytes.
                            item.File = new CALVARA.Entity.File
                            {
                                CategoryId = category,
                                FileName = fileName,
                                Size = images[i].Length,
                                FileDocument = new FileDocument()
                            };
                            item.File.FileDocument.Extension = extensions[i];
                            item.File.FileLanguages.Add(new FileLanguage
                            {
                                LanguageId = language,
                                Title = titlen,
                                Description = description
                            });
                            break;
                        case "ART":
                            // The bytes are written unchanged to both the article thumbnail and
                            // the article detail folders.
                            string dirArticlePath = urlPhysical.PhysicalPath(Constants.LinkArticleThumbImage);
                            IOStream.CreateFolder(dirArticlePath);
                            if (File.Exists(dirArticlePath + fileName))
                                File.Delete(dirArticlePath + fileName);
                            IOStream.SaveByteArrayToFile(dirArticlePath + fileName, images[i]);

                            string dirArticleDetail = urlPhysical.PhysicalPath(Constants.LinkArticleDetailImage);
                            IOStream.CreateFolder(dirArticleDetail);
                            if (File.Exists(dirArticleDetail + fileName))
                                File.Delete(dirArticleDetail + fileName);
                            IOStream.SaveByteArrayToFile(dirArticleDetail + fileName, images[i]);

                            // Tag comes from Ultility.ConvertToUnSign on the numbered title, and
                            // description is stored as the article's Contents.
                            item.Article = new Article
                            {
                                CategoryId = category,
                                Image = fileName,
                                DisplayDate = DateTime.Now,
                                Tag = Ultility.ConvertToUnSign(titlen)
                            };
                            item.Article.ArticleLanguages.Add(new ArticleLanguage
                            {
                                LanguageId = language,
                                Title = titlen,
                                Contents = description
                            });
                            break;
                        case "LIN":
                            string imagePath = urlPhysical.PhysicalPath(Constants.LinkLogoBannerImage);
                            IOStream.CreateFolder(imagePath);
                            if (File.Exists(imagePath + fileName))
                                File.Delete(imagePath + fileName);
                            IOStream.SaveByteArrayToFile(imagePath + fileName, images[i]);

                            // New links point to "/" in the same window. Only one image folder is
                            // used.
                            item.Link = new Link
                            {
                                CategoryId = category,
                                ImageAvatar = fileName,
                                Target = "_self",
                                URL = "/",
                            };
                            item.Link.LinkLanguages.Add(new LinkLanguage
                            {
                                LanguageId = language,
                                Title = titlen,
                                Description = description,
                            });
                            break;
                        case "PRO":
                            // The product image is written to the LinkArticleThumbImage folder.
                            string dirProductPath = urlPhysical.PhysicalPath(Constants.LinkArticleThumbImage);
                            IOStream.CreateFolder(dirProductPath);
                            if (File.Exists(dirProductPath + fileName))
                                File.Delete(dirProductPath + fileName);
                            IOStream.SaveByteArrayToFile(dirProductPath + fileName, images[i]);
                            item.Product = new Product
                            {
                                CategoryId = category,
                                Image = fileName,
                                Tag = Ultility.ConvertToUnSign(titlen)
                            };
                            item.Product.ProductLanguages.Add(new ProductLanguage
                            {
                                LanguageId = language,
                                Title = titlen,
                                Description = description
                            });
                            break;
                    }
                    // Items are only added inside the loop. All files are already on disk before
                    // the single save below.
                    _itemDAL.Add(item);
                }
            }
            // One save commits every item created above.
            SaveChanges(companyId, true);
        }
        /// <summary>
        /// count is taken before paging, so it is the total for the item. A skip or take of zero or
        /// less is not applied. With 45 images, skip 20 and take 10, count is 45 and images 21 to
        /// 30 are returned. ImagePath points at the company's thumbnail folder.
        /// </summary>
        public IList<ItemImageDto> GetImageByItem(int companyId, int itemId, int skip, int take, out int count)
        {
            var query = _itemImageDAL.GetMany(o => o.ItemId == itemId).Select(image => new ItemImageDto
                {
                    Id = image.Id,
                    Description = image.Description,
                    ImageName = image.ImageName
                });
            count = query.Count();
            if (skip > 0) query = query.Skip(skip);
            if (take > 0) query = query.Take(take);
            var dtos = query.ToList();
            string imageItemThumbPath = string.Format(_imageItemThumbPath, companyId);
            var urlMedia = new URL();
            foreach (var dto in dtos)
            {
                dto.ImagePath = urlMedia.VirtualPath(imageItemThumbPath + dto.ImageName);
            }
            return dtos;
        }
        public void InsertItemImage(ItemImageDto dto, int companyId)
        {
            try
            {
                // Nothing happens when ImageByte is null or empty.
                if (dto.ImageByte != null && dto.ImageByte.Length > 0)
                {
                    // The name is the current time from two-digit year down to milliseconds, plus
                    // the given extension, so two uploads in the same millisecond get the same
                    // name.
                    var itemImage = new ItemImage
                    {
                        ImageName = ToFileName(string.Format("{0:yyMMddHHmmssfff}", DateTime.Now) + dto.ImageExtension),
                        Description = dto.Description,
                    };
                    // With ItemId 0 or less the image is stored unattached, and DeleteItemImage
                    // treats such images as belonging to no company.
                    if (dto.ItemId > 0)
                        itemImage.ItemId = dto.ItemId;
                    _itemImageDAL.Add(itemImage);
                    // The row is saved before any file is written so that the generated Id can be
                    // copied back into dto.Id.
                    SaveChanges(companyId);
                    dto.Id = itemImage.Id;
                    URL urlPhysical = new URL();
                    string imageItemDetailPath = string.Format(_imageItemDetailPath, companyId);
                    IOStream.CreateFolder(urlPhysical.PhysicalPath(imageItemDetailPath));
                    // The detail file must be written first, because Resize reads it to produce
                    // the thumbnail, here with the size argument 150.
                    IOStream.SaveByteArrayToFile(urlPhysical.PhysicalPath(imageItemDetailPath + itemImage.ImageName), dto.ImageByte);

                    string imageItemThumbPath = string.Format(_imageItemThumbPath, companyId);
                    IOStream.CreateFolder(urlPhysical.PhysicalPath(imageItemThumbPath));
                    new ResizeImage().Resize(urlPhysical.PhysicalPath(imageItemDetailPath + itemImage.ImageName), urlPhysical.PhysicalPath(imageItemThumbPath + itemImage.ImageName), 150);
                }
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }
        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars reports for the running
        /// platform with '_'. '/' is invalid on every platform, so "a/b.jpg" becomes "a_b.jpg".
        /// </summary>
        private static string ToFileName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return name;
        }
        /// <summary>
        /// Deletes the row first and the files afterwards. A file already missing from either
        /// folder is simply skipped. Failures are wrapped in ProviderException with the message
        /// only.
        /// </summary>
        public void DeleteItemImage(int ImageId, int companyId)
        {
            try
            {
                // Ảnh chưa gắn item thì chưa thuộc công ty nào
                var img = _itemImageDAL.Get(o => o.Id == ImageId && (o.ItemId == null || _itemDAL.GetAll().Any(i => i.Id == o.ItemId && i.CompanyId == companyId)));
                if (img != null)
                {
                    _itemImageDAL.Delete(img);
                    SaveChanges(companyId);

                    string imageItemDetailPath = string.Format(_imageItemDetailPath, companyId);
                    string imageItemThumbPath = string.Format(_imageItemThumbPath, companyId);
                    URL urlPhysical = new URL();
                    // The file paths here are built from BaseDir plus the formatted folder, not
                    // through PhysicalPath as in InsertItemImage.
                    if (System.IO.File.Exists(urlPhysical.BaseDir + imageItemDetailPath + img.ImageName))
                        System.IO.File.Delete(urlPhysical.BaseDir + imageItemDetailPath + img.ImageName);
                    if (System.IO.File.Exists(urlPhysical.BaseDir + imageItemThumbPath + img.ImageName))
                        System.IO.File.Delete(urlPhysical.BaseDir + imageItemThumbPath + img.ImageName);
                }
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }
    }
}
