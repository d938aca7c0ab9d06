/*
 * Maps the Article entity to a table whose name is looked up at run time, and offers static
 * insert, bulk-merge, update, delete, count, paging and grouping helpers over it. Writes go
 * through WriteContext and reads through ReadContext, both used here without qualification. Most
 * read and delete helpers pass the Include() pre-operation so each Article comes back with its
 * Channel navigation loaded. TableName() feeds both the mapping in ModelCreating and the
 * hand-built SQL in UpdateClicks and UpdateLikes, so both always target the same table. Adding a
 * column means touching ModelCreating, GetDataColumn and the column list in Excel together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Lanravia.Models;
using System.Data.Entity.Core.Objects;
using System.Linq.Expressions;
using Lanravia.MySystemData;

namespace Lanravia.DAL
{
    /// <summary>
    /// Apart from the ModelCreating override, every member is static, so callers use the class
    /// directly and share the same WriteContext and ReadContext.
    /// </summary>
    public class ArticleServices : MySystemDataServiceBase<Article>
    {
        #region Override

        /// <summary>
        /// 数据表映射
        /// </summary>
        public static string TableName()
        {
            // The table name comes from ChannelTypeManager, keyed by the entity type name
            // "Article", and is looked up again on every call rather than cached. Both the EF
            // mapping and the raw SQL statements depend on this value.
            string tablename = ChannelTypeManager.GetTable(typeof(Article).Name);

            return tablename;
        }


        /// <summary>
        /// 数据表基本配置重写
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            // Passing TableName() here keeps the mapped table identical to the one named in the
            // raw UPDATE statements further down.
            builder.Entity<Article>().ToTable(TableName());//指定映射数据库设置
            builder.Entity<Article>().HasKey(m => m.ID);
            //属性的设定,如果仅IsRequired(),将为非null
            builder.Entity<Article>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
            // channelId defaults to 0, but it is also the foreign key of the required Channel
            // relationship below. A row whose channelId matches no channel is rejected by that
            // constraint.
            builder.Entity<Article>().Property(m => m.channelId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            // Bounded text columns use ColumnType_LimitText as their default, with lengths of 200
            // here and for customUrl, titleSub, url, img and image. Tags and seoTitle allow 500,
            // and Author, addIp and lastIp allow 50. Lowering a length changes the column and can
            // cut off or reject stored data.
            builder.Entity<Article>().Property(m => m.title).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Article>().Property(m => m.customUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Article>().Property(m => m.Tags).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Article>().Property(m => m.titleSub).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Article>().Property(m => m.Author).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Article>().Property(m => m.ArticleAuthorId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.seoTitle).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            // Text columns without HasMaxLength, such as seoKeywords, seoDescription, images,
            // profile and text1 to text17, use ColumnType_LongText as their default instead of
            // ColumnType_LimitText.
            builder.Entity<Article>().Property(m => m.seoKeywords).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.seoDescription).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            // All four time columns (ReleaseTime, addTime, sortTime and lastTime) share
            // ColumnType_DateTime as their default.
            builder.Entity<Article>().Property(m => m.ReleaseTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<Article>().Property(m => m.addTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<Article>().Property(m => m.addIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Article>().Property(m => m.sortTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<Article>().Property(m => m.lastTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<Article>().Property(m => m.lastIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // Among the boolean columns only isShow defaults to true. A row inserted without an
            // isShow value is therefore visible by default, while isTop, IsHome, isNewEditor and
            // BOOL1 to BOOL4 start false.
            builder.Entity<Article>().Property(m => m.isTop).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<Article>().Property(m => m.isShow).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(true);
            builder.Entity<Article>().Property(m => m.IsHome).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            // The counters clicks and likes start at 0. They are later changed by UpdateClicks and
            // UpdateLikes through raw SQL, not through the entity.
            builder.Entity<Article>().Property(m => m.clicks).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.likes).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.url).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Article>().Property(m => m.img).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Article>().Property(m => m.image).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Article>().Property(m => m.images).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.imagesTitle).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            // Precision (10, 2) allows at most 8 digits before the point and 2 after. For example,
            // 12345678.99 fits, but 123456789.00 does not.
            builder.Entity<Article>().Property(m => m.price).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.profile).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.authenticationAbout).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.comment).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text1).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text2).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text3).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text4).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text5).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text6).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text7).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text8).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text9).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text10).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text11).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text12).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text13).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text14).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text15).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text16).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Article>().Property(m => m.text17).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            // msrPrice is configured like the long text columns, with ColumnType_LongText as its
            // default, unlike the decimal price above.
            builder.Entity<Article>().Property(m => m.msrPrice).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            // long1 to long16 all default to 0 and carry no length or precision settings.
            builder.Entity<Article>().Property(m => m.long1).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long2).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long3).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long4).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long5).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long6).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long7).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long8).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long9).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long10).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long11).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long12).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long13).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long14).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long15).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.long16).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            // percentage1 to percentage5 and decimal1 to decimal5 use precision (18, 2), which
            // allows up to 16 integer digits and 2 decimals, so 12.5 is stored as 12.50.
            builder.Entity<Article>().Property(m => m.percentage1).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.percentage2).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.percentage3).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.percentage4).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.percentage5).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.decimal1).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.decimal2).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.decimal3).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.decimal4).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.decimal5).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.provinceId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.cityId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.areaId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Article>().Property(m => m.isNewEditor).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<Article>().Property(m => m.BOOL1).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<Article>().Property(m => m.BOOL2).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<Article>().Property(m => m.BOOL3).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<Article>().Property(m => m.BOOL4).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);

            #region 索引设定
            // Single-column indexes are declared on title, isTop, isShow, IsHome and Tags, the
            // columns that list filters are most likely to hit.
            builder.Entity<Article>().HasIndex(x => x.title);

            builder.Entity<Article>().HasIndex(x => x.isTop);
            builder.Entity<Article>().HasIndex(x => x.isShow);
            builder.Entity<Article>().HasIndex(x => x.IsHome);
            builder.Entity<Article>().HasIndex(x => x.Tags);
            #endregion

            #region 关系1:n映射设定
            // Each Article must have one Channel, linked through channelId. Because of
            // WillCascadeOnDelete(true), deleting a channel also deletes every article that points
            // to it. WithMany() has no argument, so Channel exposes no collection back to its
            // articles.
            builder.Entity<Article>().HasRequired(x => x.Channel).WithMany().HasForeignKey(f => f.channelId).WillCascadeOnDelete(true);
            #endregion
        }
        #endregion

        #region Add

        /// <summary>
        /// 获取数据表格显示列
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // Builds the set of columns for a data grid, in the same order as the mapping above.
            // Each AddProperty call returns the dictionary, which is then reassigned.
            Dictionary<string, bool> InputProperty = new Dictionary<string, bool>();

            // Only ID is added with the extra true argument. Every other property uses
            // AddProperty's default for that flag.
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.ID, true);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.channelId);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.title);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.customUrl);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.Tags);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.titleSub);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.Author);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.ArticleAuthorId);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.seoTitle);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.seoKeywords);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.seoDescription);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.ReleaseTime);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.addTime);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.addIp);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.sortTime);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.lastTime);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.lastIp);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.isTop);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.isShow);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.IsHome);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.clicks);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.likes);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.url);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.img);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.image);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.images);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.imagesTitle);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.price);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.profile);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.authenticationAbout);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.comment);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text1);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text2);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text3);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text4);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text5);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text6);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text7);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text8);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text9);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text10);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text11);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text12);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text13);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text14);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text15);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text16);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.text17);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.msrPrice);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long1);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long2);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long3);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long4);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long5);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long6);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long7);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long8);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long9);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long10);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long11);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long12);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long13);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long14);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long15);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.long16);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.percentage1);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.percentage2);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.percentage3);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.percentage4);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.percentage5);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.decimal1);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.decimal2);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.decimal3);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.decimal4);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.decimal5);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.provinceId);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.cityId);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.areaId);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.isNewEditor);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.BOOL1);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.BOOL2);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.BOOL3);
            InputProperty = PropertyHelper.AddProperty<Article>(InputProperty, m => m.BOOL4);


            // The result covers every mapped property, from ID through BOOL4. Any new Article
            // column has to be added here as well before it can appear in the grid.
            return InputProperty;
        }

        /// <summary>
        /// 插入
        /// </summary>
        public static long Insert(Article model)
        {
            // After InsertEntity reports success, this returns model.ID as it stands on the passed
            // object. On failure it returns -1, so callers should check for -1 rather than for 0.
            if (WriteContext.InsertEntity(model))
                return model.ID;
            else
                return -1;
        }

        //插入多条数据
        public static bool InsertList(IList<Article> list)
        {
            // Hands the whole list to InsertListEntity and returns its success flag unchanged.
            return WriteContext.InsertListEntity(list);
        }

        //插入多条数据,ID已存在时更新该记录
        public static bool Excel(List<Article> list)
        {
            // Merges rows by ID: a row whose ID already exists is updated, and any other row is
            // inserted.
            bool isSuccess = false;
            // A null or empty list skips the database entirely and still reports success.
            if (list != null && list.Count > 0)
            {
                // BulkMerge runs outside the normal SaveChanges path, so entities tracked in the
                // context are not refreshed by it.
                WriteContext.BulkMerge(list, options =>
                {
                    // With output mapping turned off, values the database generates are not copied
                    // back onto the list items. An inserted Article can therefore keep its ID as
                    // it was before the merge.
                    options.AutoMapOutputDirection = false;
                    // Rows are sent in batches of at most 2000. For example, 4500 rows go in three
                    // batches of 2000, 2000 and 500.
                    options.BatchSize = 2000;
                    options.ContextFactory = context =>
                    {
                        // The factory ignores its argument and returns WriteContext, so the merge
                        // runs on the same context as the other write helpers.
                        return WriteContext;
                    };
                    // InsertIfNotExists is true, which makes this an upsert, unlike
                    // UploadChannelList.
                    options.InsertIfNotExists = true;
                    // ID is the only match key. Two list items with the same ID target the same
                    // row.
                    options.ColumnPrimaryKeyExpression = (c => new { c.ID });
                    // ID is not in the input column list; it serves only for matching. Every other
                    // mapped column is written, so an update overwrites all of them with the
                    // values on the entity.
                    options.ColumnInputExpression = (c => new { c.channelId, c.title, c.customUrl, c.Tags, c.titleSub, c.Author, c.ArticleAuthorId, c.seoTitle, c.seoKeywords, c.seoDescription, c.ReleaseTime, c.addTime, c.addIp, c.sortTime, c.lastTime, c.lastIp, c.isTop, c.isShow, c.IsHome, c.clicks, c.likes, c.url, c.img, c.image, c.images, c.imagesTitle, c.price, c.profile, c.authenticationAbout, c.comment, c.text1, c.text2, c.text3, c.text4, c.text5, c.text6, c.text7, c.text8, c.text9, c.text10, c.text11, c.text12, c.text13, c.text14, c.text15, c.text16, c.text17, c.msrPrice, c.long1, c.long2, c.long3, c.long4, c.long5, c.long6, c.long7, c.long8, c.long9, c.long10, c.long11, c.long12, c.long13, c.long14, c.long15, c.long16, c.percentage1, c.percentage2, c.percentage3, c.percentage4, c.percentage5, c.decimal1, c.decimal2, c.decimal3, c.decimal4, c.decimal5, c.provinceId, c.cityId, c.areaId, c.isNewEditor, c.BOOL1, c.BOOL2, c.BOOL3, c.BOOL4 });
                });
                // The flag is set only after BulkMerge returns. If the merge fails, the exception
                // propagates and no false is returned, so this method either returns true or
                // throws.
                isSuccess = true;
            }
            else
            {
                isSuccess = true;
            }
            return isSuccess;
        }


        /// <summary>
        /// 插入多条数据
        /// </summary>
        public static bool UploadChannelList(IList<Article> list)
        {
            // Despite its summary, this method inserts nothing. For rows whose ID already exists,
            // it rewrites only their channelId.
            bool isSuccess = false;
            // As in Excel, a null or empty list returns true without touching the database.
            if (list != null && list.Count > 0)
            {
                WriteContext.BulkMerge(list, options =>
                {
                    options.AutoMapOutputDirection = false;
                    options.BatchSize = 2000;
                    options.ContextFactory = context =>
                    {
                        return WriteContext;
                    };
                    // With InsertIfNotExists false, list items whose ID has no matching row are
                    // skipped.
                    options.InsertIfNotExists = false;
                    options.ColumnPrimaryKeyExpression = (c => new { c.ID });
                    // channelId is the only column written. Titles, counters and every other
                    // column keep their stored values, so the list items need only ID and
                    // channelId set.
                    options.ColumnInputExpression = (c => new { c.channelId });
                });
                // As in Excel, any failure surfaces as an exception from BulkMerge rather than as
                // a false result.
                isSuccess = true;
            }
            else
            {
                isSuccess = true;
            }
            return isSuccess;
        }
        #endregion
        #region Update

        /// <summary>
        /// 更新
        /// </summary>
        public static bool Update(Article model)
        {
            // Passes the model to UpdateEntity and returns its result. Which columns are written
            // depends on UpdateEntity.
            return WriteContext.UpdateEntity(model);
        }

        /// <summary>
        /// 多条数据更新
        /// </summary>
        public static bool UpdateList(IList<Article> list)
        {
            // The multi-row counterpart of Update, delegating to UpdateListEntity.
            return WriteContext.UpdateListEntity(list);
        }


        #endregion
        #region Delete

        /// <summary>
        /// 按主键删除记录
        /// </summary>
        public static bool DeletebyId(long id)
        {
            // Deletes by predicate rather than by loading the entity first, matching on the
            // primary key.
            return WriteContext.DeleteEntity((Article model) => model.ID == id);
        }

        //多条删除
        public static bool DeleteList(IList<long> idlist)
        {
            // The predicate checks membership in idlist, so duplicate IDs do not matter. An empty
            // list gives a predicate that no row satisfies.
            return WriteContext.DeleteEntity((Article model) => idlist.Contains(model.ID));
        }


        /// <summary>
        /// 根据Id获取实体
        /// 仅读,无修改权限,但效率更高,用于Exists型判断。
        /// </summary>
        public static Article GetModelbyIdAsNoTracking(long Id)
        {
            // Requests at most one row matching Id, ordered by ID. No Include() is passed, so
            // Channel is not loaded on this path, unlike GetModelbyId.
            IList<Article> list = ReadContext.GetDataEntity<Article>(1, m => m.ID == Id, m => m.ID, true);

            // A null or empty result becomes null, so callers must handle a missing row.
            if (list != null && list.Count > 0)
            {
                return list[0];
            }

            return null;
        }

        /// <summary>
        /// 根据主键Id查询记录
        /// </summary>
        /// <param name="Id">指定的ID</param>
        /// <returns></returns>
        public static Article GetModelbyId(long Id)
        {

            // Goes through the count-based GetAllList overload, which adds Include(), so the
            // returned Article has Channel loaded. The final false is the isDesc argument.
            IList<Article> list = GetAllList(1, m => m.ID == Id, m => m.ID, false);

            if (list != null && list.Count > 0)
            {
                return list[0];
            }

            return null;
        }

        /// <summary>
        /// before操作,设置需要预先载入的内容. 
        /// 比如,初始化需要带出子表内容时
        /// </summary>
        public static PreOperation<Article> Include()
        {
            // Each call builds a new PreOperation that adds Include(Channel) to the query. The
            // read helpers below and DeleteList(expression) all use it.
            return new PreOperation<Article>((list) => list.Include(model => model.Channel));
        }

        /// <summary>
        /// The predicate overload of DeleteList. It passes Include() along with the expression to
        /// DeleteEntity.
        /// </summary>
        public static bool DeleteList(Expression<Func<Article, bool>> expression)
        {
            return WriteContext.DeleteEntity(expression, Include());
        }

        /// <summary>
        /// 计算符合条件数量即use where
        /// </summary>
        public static long GetCount(Expression<Func<Article, bool>> linqWhere = null)
        {

            // Counts the rows matching linqWhere. A null filter is passed straight through to
            // CountEntity.
            return ReadContext.CountEntity(linqWhere, Include());
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="keySelector">用于排序的关键字</param>
        /// <param name="isDesc">排序方式</param>
        /// <param name="doCount">总记录条数</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="linqWhere">查询条件</param>
        /// <returns></returns>
        public static IList<Article> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<Article, object>> keySelector = null, bool isDesc = false, Expression<Func<Article, bool>> linqWhere = null)
        {
            // The value assigned here is then overwritten, because GetDataPageEntity fills doCount
            // through its own out parameter.
            doCount = 0;
            // Returns one page of rows, with a single sort key whose direction is set by isDesc.
            // doCount comes back from GetDataPageEntity.
            return ReadContext.GetDataPageEntity(pageSize, pageIndex, out doCount, keySelector, isDesc, linqWhere, Include());
        }

        /// <summary>  
        /// 分页查询具体指定字段
        /// </summary>  
        /// <param name="pageSize">每页条数</param>  
        /// <param name="pageIndex">当前页码</param>  
        /// <param name="doCount">总记录条数</param>  
        /// <param name="linqOrder">排序条件</param>  
        /// <param name="linqWhere">查询条件</param>  
        public static IList<Article> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<Article, object>>, bool> linqOrder, Expression<Func<Article, bool>> linqWhere = null)
        {
            // As in the overload above, GetDataPageEntity supplies the final doCount.
            doCount = 0;
            // linqOrder maps each sort key to a bool flag, allowing several sort keys in one
            // query, unlike the single keySelector overload.
            return ReadContext.GetDataPageEntity(pageSize, pageIndex, out doCount, linqOrder, linqWhere, Include());
        }

        /// <summary>
        /// 获取指定数量的数据
        /// </summary>
        /// <param name="count">指定返回的数量</param>
        /// <param name="linqWhere">LINQ条件语句</param>
        /// <param name="keySelector">用于排序的关键字</param>
        /// <param name="isDesc">排序方式</param>
        /// <returns></returns>
        public static IList<Article> GetAllList(int count = 0, Expression<Func<Article, bool>> linqWhere = null, Expression<Func<Article, object>> keySelector = null, bool isDesc = false)
        {

            // Every parameter is optional, so GetAllList() sends count 0, no filter, no sort key
            // and ascending order to GetDataEntity, with Include() added.
            return ReadContext.GetDataEntity(count, linqWhere, Include(), keySelector, isDesc);
        }

        //获取指定数量的数据,带排序
        public static IList<Article> GetAllList(int count, Expression<Func<Article, bool>> linqWhere, Dictionary<Expression<Func<Article, object>>, bool> linqOrder)
        {

            // Same as above, but with a dictionary of sort keys instead of one keySelector and
            // direction.
            return ReadContext.GetDataEntity(count, linqWhere, Include(), linqOrder);
        }

        /// <summary>
        /// 从skipCount开始跳过的记录数取count个记录
        /// </summary>
        public static IList<Article> GetSkipAllList(int skipCount, int count, Expression<Func<Article, bool>> linqWhere, Dictionary<Expression<Func<Article, object>>, bool> linqOrder)
        {
            // Skips skipCount rows in linqOrder order, then takes count rows. For example, page 3
            // with 10 rows per page is skipCount 20 and count 10.
            return ReadContext.GetSkipDataEntity(skipCount, count, linqWhere, Include(), linqOrder);
        }

        /// <summary>
        /// Increments clicks by one with a single UPDATE statement. The database does the
        /// arithmetic, so two concurrent calls each add one instead of overwriting each other.
        /// </summary>
        public static long UpdateClicks(long Id)
        {
            string sql = "update " + TableName() + " as a set ";
            sql += " clicks =clicks+1 ";
            // For Id 42 the statement ends with "where id=42". Id is a long, so only digits and an
            // optional minus sign are added to the SQL text.
            sql += " where id=" + Id.ToString();
            // The raw SQL bypasses the change tracker, so an Article already loaded keeps its old
            // clicks value. The return value is whatever ExecuteSqlCommand reports.
            return WriteContext.ExecuteSqlCommand(sql);
        }

        /// <summary>
        /// Recomputes likes instead of incrementing it. The count is taken from the
        /// UserFavoriteServices table, so calling this twice in a row gives the same value.
        /// </summary>
        public static long UpdateLikes(long Id)
        {
            string sql = "update " + TableName() + " as a set ";
            // A correlated count of favorite rows whose ArticleId equals Id. For example, three
            // such rows set likes to 3, and none sets it to 0.
            sql += " likes =(select count(1) from " + UserFavoriteServices.TableName() + " where ArticleId=" + Id.ToString() + ") ";

            sql += " where id=" + Id.ToString();
            // As with UpdateClicks, loaded entities are not refreshed after this statement.
            return WriteContext.ExecuteSqlCommand(sql);
        }

        //获取SQLgroup By语句
        public static IList<TS> GetGroupAllList<TS>(Expression<Func<Article, TS>> groupBy, Expression<Func<Article, bool>> linqWhere, bool isDesc)
        {
            // Groups by the groupBy projection after applying linqWhere. No Include() is passed on
            // this path.
            return ReadContext.GetGroupEntity(groupBy, linqWhere, isDesc);
        }

        //获取LINQ语句
        public static IList<TResult> GetGroupAllList<TKey, TResult>(int count, Expression<Func<Article, bool>> linqWhere, Expression<Func<Article, TKey>> keySelector, Expression<Func<TKey, IEnumerable<Article>, TResult>> resultSelector, Func<TResult, object> linqOrder, bool isDesc = false) where TResult : class
        {
            // keySelector forms the groups, and resultSelector builds one TResult from each key
            // and its members. linqOrder is a plain delegate rather than an expression, so it can
            // only sort results that have already been read from the database. At most count
            // results are requested.
            return ReadContext.GetGroupByList(count, linqWhere, keySelector, resultSelector, linqOrder, isDesc);
        }
        #endregion

    }
}
