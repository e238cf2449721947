/*
 * Builds the EF Core model for the whole entity namespace. Every public class next to Item becomes
 * an entity, and the explicit mappings then set the keys and relations that convention cannot
 * infer. These include shared primary keys with Item, composite keys on the language and template
 * tables, and the Color to Style join table. Lazy-loading proxies are on, so navigations not
 * covered by an Include load on first access.
 */
using CALVARA.Entity;
using Microsoft.EntityFrameworkCore;

namespace CALVARA.DataAccessLayer.Data
{
    /// <summary>
    /// Ngữ cảnh dữ liệu (EF Core trên PostgreSQL); mỗi lớp của CALVARA.Entity là một bảng cùng tên
    /// </summary>
    public partial class VITselneriaITEntities : DbContext
    {
        /// <summary>
        /// Kept because the context is built from a plain string rather than DbContextOptions, and
        /// OnConfiguring reads it when the context is first used.
        /// </summary>
        private readonly string _connectionString;

        /// <summary>
        /// This single-string constructor must stay, because DatabaseFactory creates the context
        /// through Activator.CreateInstance with exactly one string argument.
        /// </summary>
        public VITselneriaITEntities(string connectionString)
        {
            _connectionString = connectionString;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Lazy-loading proxies let navigations not covered by an Include load on first access.
            // Npgsql points the context at PostgreSQL using the stored connection string.
            optionsBuilder.UseLazyLoadingProxies().UseNpgsql(_connectionString);
        }

        /// <summary>
        /// Pre-convention configuration runs before OnModelCreating, so this column type becomes
        /// the default for every DateTime property unless a later mapping overrides it.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // Ngày giờ lưu theo giờ địa phương (DateTime.Now) như SQL Server datetime
            configurationBuilder.Properties<System.DateTime>().HaveColumnType("timestamp without time zone");
        }

        /// <summary>
        /// Mappings here act on the types registered by the loop, so any class referenced below
        /// must be public and in Item's namespace.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            foreach (var type in typeof(Item).Assembly.GetTypes())
            {
                // Types that are not public are skipped, as are nested types (whose IsPublic is
                // false), interfaces and types in other namespaces. A new public class added to
                // this namespace becomes a table, and it needs a key EF Core can find: an Id or
                // TypeName-Id property, or a HasKey call below.
                if (type.IsClass && type.IsPublic && type.Namespace == typeof(Item).Namespace)
                    modelBuilder.Entity(type);
            }

            // Các bảng dùng chung khóa với Item (1 - 0..1), xóa Item thì xóa theo
            modelBuilder.Entity<Category>().HasOne(e => e.Item).WithOne(e => e.Category).HasForeignKey<Category>(e => e.Id).OnDelete(DeleteBehavior.Cascade);
            // Category, Article, Product, Link, File, Color and Style use Item's Id as both their
            // primary and foreign key. For example, Article 42 can exist only if Item 42 does, and
            // deleting Item 42 deletes it.
            modelBuilder.Entity<Article>().HasOne(e => e.Item).WithOne(e => e.Article).HasForeignKey<Article>(e => e.Id).OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<Product>().HasOne(e => e.Item).WithOne(e => e.Product).HasForeignKey<Product>(e => e.Id).OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<Link>().HasOne(e => e.Item).WithOne(e => e.Link).HasForeignKey<Link>(e => e.Id).OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<File>().HasOne(e => e.Item).WithOne(e => e.File).HasForeignKey<File>(e => e.Id).OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<Color>().HasOne(e => e.Item).WithOne(e => e.Color).HasForeignKey<Color>(e => e.Id).OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<Style>().HasOne(e => e.Item).WithOne(e => e.Style).HasForeignKey<Style>(e => e.Id).OnDelete(DeleteBehavior.Cascade);
            // ItemView is the dependent here. Its Id points at Item, and Item holds the ItemView
            // navigation while ItemView has none back.
            modelBuilder.Entity<Item>().HasOne(e => e.ItemView).WithOne().HasForeignKey<ItemView>(e => e.Id).OnDelete(DeleteBehavior.Cascade);
            // SupportOnline and ModuleConfig share Item's key the same way. Item has no navigation
            // to them because WithOne is called empty.
            modelBuilder.Entity<SupportOnline>().HasOne(e => e.Item).WithOne().HasForeignKey<SupportOnline>(e => e.Id).OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<ModuleConfig>().HasOne(e => e.Item).WithOne().HasForeignKey<ModuleConfig>(e => e.Id).OnDelete(DeleteBehavior.Cascade);
            // ItemImage is many per Item through ItemId, with no navigation on either side. Images
            // are deleted with their Item.
            modelBuilder.Entity<ItemImage>().HasOne<Item>().WithMany().HasForeignKey(e => e.ItemId).OnDelete(DeleteBehavior.Cascade);
            // FileAudio, FileVideo and FileDocument reuse File's Id. Because File itself cascades
            // from Item, deleting an Item removes its File and that File's audio, video or
            // document row in one chain.
            modelBuilder.Entity<File>().HasOne(e => e.FileAudio).WithOne().HasForeignKey<FileAudio>(e => e.Id).OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<File>().HasOne(e => e.FileVideo).WithOne().HasForeignKey<FileVideo>(e => e.Id).OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<File>().HasOne(e => e.FileDocument).WithOne().HasForeignKey<FileDocument>(e => e.Id).OnDelete(DeleteBehavior.Cascade);

            // Nội dung thuộc nhóm
            modelBuilder.Entity<Category>().HasMany(e => e.Articles).WithOne().HasForeignKey(e => e.CategoryId);
            // None of these content foreign keys sets OnDelete, so EF Core's default applies. That
            // is cascade when CategoryId is non-nullable; otherwise the key is set to null only on
            // rows the context is tracking.
            modelBuilder.Entity<Category>().HasMany(e => e.Products).WithOne().HasForeignKey(e => e.CategoryId);
            modelBuilder.Entity<Category>().HasMany(e => e.Links).WithOne().HasForeignKey(e => e.CategoryId);
            modelBuilder.Entity<Category>().HasMany(e => e.Files).WithOne().HasForeignKey(e => e.CategoryId);
            modelBuilder.Entity<Category>().HasMany(e => e.SupportOnlines).WithOne().HasForeignKey(e => e.CategoryId);

            // Bảng ngôn ngữ
            modelBuilder.Entity<CategoryLanguage>().HasKey(e => new { e.CategoryId, e.LanguageId });
            // Each category has at most one row per language. Unlike the other language tables,
            // the navigation here runs from the language row to Category, not from Category to a
            // collection.
            modelBuilder.Entity<CategoryLanguage>().HasOne(e => e.Category).WithMany().HasForeignKey(e => e.CategoryId);
            // Article, Product, Link and File languages follow the same pattern: a key made of the
            // owner's id plus LanguageId, read through a collection on the owner.
            modelBuilder.Entity<ArticleLanguage>().HasKey(e => new { e.ArticleId, e.LanguageId });
            modelBuilder.Entity<Article>().HasMany(e => e.ArticleLanguages).WithOne().HasForeignKey(e => e.ArticleId);
            modelBuilder.Entity<ProductLanguage>().HasKey(e => new { e.ProductId, e.LanguageId });
            modelBuilder.Entity<Product>().HasMany(e => e.ProductLanguages).WithOne().HasForeignKey(e => e.ProductId);
            modelBuilder.Entity<LinkLanguage>().HasKey(e => new { e.LinkId, e.LanguageId });
            modelBuilder.Entity<Link>().HasMany(e => e.LinkLanguages).WithOne().HasForeignKey(e => e.LinkId);
            modelBuilder.Entity<FileLanguage>().HasKey(e => new { e.FileId, e.LanguageId });
            modelBuilder.Entity<File>().HasMany(e => e.FileLanguages).WithOne().HasForeignKey(e => e.FileId);
            // Because Language's key includes CompanyId, the same language Id can appear once for
            // each company without conflict.
            modelBuilder.Entity<Language>().HasKey(e => new { e.Id, e.CompanyId });

            // Công ty: bỏ khỏi danh sách thì xóa luôn dòng con
            modelBuilder.Entity<Company>().Property(e => e.Id).ValueGeneratedNever();
            // Company ids come from the caller, since value generation is switched off just above.
            // Templates, domains and template configs reference a Company through CompanyId.
            modelBuilder.Entity<Company>().HasMany(e => e.CompanyTemplates).WithOne().HasForeignKey(e => e.CompanyId);
            modelBuilder.Entity<Company>().HasMany(e => e.CompanyDomains).WithOne().HasForeignKey(e => e.CompanyId);
            modelBuilder.Entity<Company>().HasMany(e => e.TemplateConfigs).WithOne().HasForeignKey(e => e.CompanyId);

            // BanIP uses the IP string itself as its key, so a second ban for the same address
            // fails on insert instead of adding a row.
            modelBuilder.Entity<BanIP>().HasKey(e => e.IP);
            modelBuilder.Entity<Module>().HasKey(e => e.ModuleName);
            // ModuleParam's key starts with ModuleName, which is also its foreign key to Module on
            // the next line, so a param name is unique only within its module.
            modelBuilder.Entity<ModuleParam>().HasKey(e => new { e.ModuleName, e.ParamName });
            modelBuilder.Entity<Module>().HasMany(e => e.ModuleParams).WithOne().HasForeignKey(e => e.ModuleName);
            // The Color to Style many-to-many uses a shared-type join entity named ColorStyle with
            // ColorId and StyleId columns. The first lambda configures the Style side and the
            // second the Color side. Style has no navigation back to Color.
            modelBuilder.Entity<Color>().HasMany(e => e.Styles).WithMany().UsingEntity("ColorStyle",
                r => r.HasOne(typeof(Style)).WithMany().HasForeignKey("StyleId"),
                l => l.HasOne(typeof(Color)).WithMany().HasForeignKey("ColorId"));

            // Giao diện
            modelBuilder.Entity<Template>().HasKey(e => e.TemplateName);
            // Template and Component are keyed by their names. EF Core does not allow a tracked
            // entity's key to change, so a rename means deleting and re-inserting rather than
            // updating.
            modelBuilder.Entity<Component>().HasKey(e => e.ComponentName);
            // Skins, positions and modules are keyed by TemplateName plus their own name, so each
            // name is unique only within one template.
            modelBuilder.Entity<TemplateSkin>().HasKey(e => new { e.TemplateName, e.SkinName });
            modelBuilder.Entity<TemplatePosition>().HasKey(e => new { e.TemplateName, e.PositionName });
            modelBuilder.Entity<TemplateModule>().HasKey(e => new { e.TemplateName, e.ModuleName });
            // TemplateModuleParam's key extends TemplateModule's key with ParamName. Its first two
            // parts double as the composite foreign key set below.
            modelBuilder.Entity<TemplateModuleParam>().HasKey(e => new { e.TemplateName, e.ModuleName, e.ParamName });
            modelBuilder.Entity<Template>().HasMany(e => e.TemplateSkins).WithOne().HasForeignKey(e => e.TemplateName);
            modelBuilder.Entity<Template>().HasMany(e => e.TemplatePositions).WithOne().HasForeignKey(e => e.TemplateName);
            // Only TemplateComponents get an explicit cascade. For skins, positions and modules,
            // TemplateName is part of the primary key and therefore required, and EF Core's
            // default for a required foreign key is also cascade.
            modelBuilder.Entity<Template>().HasMany(e => e.TemplateComponents).WithOne().HasForeignKey(e => e.TemplateName).OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<Template>().HasMany(e => e.TemplateModules).WithOne().HasForeignKey(e => e.TemplateName);
            // The foreign key lists TemplateName, then ModuleName, in the same order as
            // TemplateModule's key, because EF Core matches composite keys position by position.
            modelBuilder.Entity<TemplateModule>().HasMany(e => e.TemplateModuleParams).WithOne().HasForeignKey(e => new { e.TemplateName, e.ModuleName });
            // Each configuration holds at most one row per language and one row per param name,
            // since both keys start with ModuleConfigId.
            modelBuilder.Entity<ModuleConfigLanguage>().HasKey(e => new { e.ModuleConfigId, e.LanguageId });
            modelBuilder.Entity<ModuleConfigParam>().HasKey(e => new { e.ModuleConfigId, e.ParamName });
            modelBuilder.Entity<ModuleConfig>().HasMany(e => e.ModuleConfigLanguages).WithOne().HasForeignKey(e => e.ModuleConfigId);
            modelBuilder.Entity<ModuleConfig>().HasMany(e => e.ModuleConfigParams).WithOne().HasForeignKey(e => e.ModuleConfigId);
        }
    }
}
