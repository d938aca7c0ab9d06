/*
 * Maps the ArticleAboutConfig entity to its database table and offers static insert, update,
 * delete and lookup helpers for it. ModelCreating sets the table name from TableName, makes ID the
 * key, sets the per-column rules and adds a required link to WebInfoChannelType. The write helpers
 * all go through the shared WriteContext of MySystemDataServiceBase, while GetModelbyId reads
 * through GetAllList. GetDataColumn lists the same column names as the mapping, with only ID
 * flagged true.
 */
using System.Linq;
using System.Collections.Generic;
using System.Data.Entity;
using System;
using System.Linq.Expressions;
using Lanravia.MySystemData;
using Lanravia.Enum;

namespace Lanravia.DAL
{
    public class ArticleAboutConfigServices : Lanravia.MySystemData.MySystemDataServiceBase<Lanravia.ArticleAboutConfig>
    {
        /// <summary>
        /// Builds the table name from the entity type name in lower case, so "ArticleAboutConfig"
        /// becomes "articleaboutconfig". Renaming the class changes the table it maps to.
        /// </summary>
        public static string TableName()
        {
            return typeof(Lanravia.ArticleAboutConfig).Name.ToLower();
        }

        /// <summary>
        /// Every property except ValidList is marked required. ValidList has no IsRequired call, so
        /// its nullability is left to the framework default for its type. Length limits run from 50
        /// (AddIp) to 500 (OnShow, LengthError, ValidError), and DefaultValue gets no maximum
        /// length.
        /// </summary>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<Lanravia.ArticleAboutConfig>().ToTable(TableName());
            builder.Entity<Lanravia.ArticleAboutConfig>().HasKey(m => new { m.ID });

            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.WebInfoChannelTypeId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.Name).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LimitText).HasMaxLength(100);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.Title).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LimitText).HasMaxLength(100);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.DoNetControl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.Pid).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.Param).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LimitText).HasMaxLength(200);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.DefaultValue).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.OnShow).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LimitText).HasMaxLength(500);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.IsDisplay).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(true);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.IsDisabled).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.IsRequired).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.FormValidType).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.MinLength).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LimitText).HasMaxLength(100);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.MaxLength).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LimitText).HasMaxLength(100);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.LengthError).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LimitText).HasMaxLength(500);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.ValidList).IsUnicode(MyDataHelperAbstract.IsUnicode).HasEnumColumnType().HasDefaultValue(0);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.ValidError).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LimitText).HasMaxLength(500);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.AddTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<Lanravia.ArticleAboutConfig>().Property(m => m.AddIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LimitText).HasMaxLength(50);
            // Each config row must point to one WebInfoChannelType through WebInfoChannelTypeId,
            // and one channel type can have many configs. Deleting a channel type also deletes its
            // configs through the cascade.
            builder.Entity<Lanravia.ArticleAboutConfig>().HasRequired(x => x.WebInfoChannelType)
                .WithMany()
                .HasForeignKey(f => f.WebInfoChannelTypeId)
                .WillCascadeOnDelete(true);
        }

        /// <summary>
        /// Lists all twenty mapped columns by name. ID is the only entry set to true, and it is the
        /// same column that ModelCreating makes the key.
        /// </summary>
        public static Dictionary<string, bool> GetDataColumn()
        {
            return new Dictionary<string, bool>()
            {
                {"ID",true},
                {"WebInfoChannelTypeId",false},
                {"Name",false},
                {"Title",false},
                {"DoNetControl",false},
                {"Pid",false},
                {"Param",false},
                {"DefaultValue",false},
                {"OnShow",false},
                {"IsDisplay",false},
                {"IsDisabled",false},
                {"IsRequired",false},
                {"FormValidType",false},
                {"MinLength",false},
                {"MaxLength",false},
                {"LengthError",false},
                {"ValidList",false},
                {"ValidError",false},
                {"AddTime",false},
                {"AddIp",false},
            };
        }


        #region 基本数据添加
        /// <summary>
        /// Gives back the ID read from the model object passed in if InsertEntity reports success,
        /// and -1 if it does not. Callers must check for -1 to detect failure, not for zero.
        /// </summary>
        public static long Insert(Lanravia.ArticleAboutConfig model)
        {
            if (Lanravia.MySystemData.MySystemDataServiceBase.WriteContext.InsertEntity<Lanravia.ArticleAboutConfig>(model))
                return model.ID;
            else
                return -1;
        }

        /// <summary>
        /// Hands the whole list to InsertListEntity in one call and returns its single success
        /// flag. The result does not say which rows failed.
        /// </summary>
        public static bool InsertList(IList<Lanravia.ArticleAboutConfig> model)
        {
            return Lanravia.MySystemData.MySystemDataServiceBase.WriteContext.InsertListEntity<Lanravia.ArticleAboutConfig>(model);
        }


        #endregion

        #region 基本数据修改
        /// <summary>
        /// Returns whatever UpdateEntity reports for the given model, so false means the update did
        /// not succeed by that method's own test.
        /// </summary>
        public static bool Update(Lanravia.ArticleAboutConfig model)
        {
            return Lanravia.MySystemData.MySystemDataServiceBase.WriteContext.UpdateEntity<Lanravia.ArticleAboutConfig>(model);
        }
        #endregion

        #region 基本数据删除
        /// <summary>
        /// Deletes by a predicate on ID rather than by loading the entity first, so the caller
        /// needs only the key.
        /// </summary>
        public static bool DeletebyId(long id)
        {
            return Lanravia.MySystemData.MySystemDataServiceBase.WriteContext.DeleteEntity<Lanravia.ArticleAboutConfig>(model => model.ID == id);
        }

        /// <summary>
        /// Deletes every row whose ID appears in idlist. An empty list matches no row, and
        /// duplicate IDs in the list do not change the predicate.
        /// </summary>
        public static bool DeleteList(IList<long> idlist)
        {
            return Lanravia.MySystemData.MySystemDataServiceBase.WriteContext.DeleteEntity<Lanravia.ArticleAboutConfig>(model => idlist.Contains(model.ID));
        }
        #endregion


        #region 数据获取操作
        /// <summary>
        /// Asks GetAllList for rows whose ID equals Id, ordered by ID, with 1 and false as its
        /// other arguments, and returns the first row. A null or empty result gives null, so
        /// callers must check for null before using the model.
        /// </summary>
        public static Lanravia.ArticleAboutConfig GetModelbyId(long Id)
        {
            var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            if (list != null && list.Count > 0)
                return list[0];
            else
                return null;
        }

        #endregion

    }
}
