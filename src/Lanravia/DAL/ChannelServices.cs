/*
 * Maps the Channel entity to its database table and exposes static create, read, update and delete
 * helpers for it. ModelCreating is called with the model builder and sets the table name, the key,
 * per-column rules and the required link to WebInfo. GetDataColumn returns a name-to-flag table
 * listing the same properties in the same order. The write helpers send their work to the
 * inherited WriteContext, and GetModelbyId reads through the inherited GetAllList. The class holds
 * no state of its own, so the static helpers can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Lanravia.MySystemData;
using Lanravia.Models;


namespace Lanravia.DAL
{
    /// <summary>
    /// Inherits WriteContext, GetAllList and the ColumnType_ default constants from the generic
    /// base, here bound to Channel.
    /// </summary>
    public class ChannelServices : MySystemDataServiceBase<Channel>
    {
        /// <summary>
        /// Resolves the table name at runtime instead of hard-coding it, so ModelCreating and any
        /// other caller get the same name for the Channel type.
        /// </summary>
        public static string TableName()
        {
            // Passes the type's short name, "Channel", not its full name with namespace, so the
            // lookup key does not change if the class moves to another namespace.
            return ChannelTypeManager.GetTable(typeof(Channel).Name);
        }

        /// <summary>
        /// Has to run before the model is built, because the table name, key and foreign key set
        /// here decide how every later read and write through WriteContext and GetAllList is
        /// mapped.
        /// </summary>
        public override void ModelCreating(DbModelBuilder builder)
        {
            // Comes first so that every property rule below applies to the table that TableName
            // returns. Every column below is marked required. Numeric, bool, enum and date columns
            // go through MySystemDataServiceInit.IsUnicode. String columns call IsUnicode
            // directly. Titles, codes, icons and URLs are capped at 200 characters, SeoTitle at
            // 500, and the two IP columns at 50. Long text fields have no cap. The default chain
            // ends with the WebInfo foreign key, set to cascade on delete, so removing a WebInfo
            // row also removes the channels that point to it.
            builder.Entity<Channel>().ToTable(TableName());

            //设置主键
            builder.Entity<Channel>().HasKey(m => m.ID).HasIndex(m => m.ID);

            //long	ID	ID标识
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.ID), MyDataHelperAbstract.IsUnicode).IsRequired();//必填
            //long	WebInfoId	网站标识
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.WebInfoId), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);//必填
            //long	ParentId	父级ID
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.ParentId), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);//必填
            //string	ChannelCode	栏目代码
            builder.Entity<Channel>().Property(m => m.ChannelCode).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);  //字符串
            //long	WebInfoChannelTypeId	栏目类型标识
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.WebInfoChannelTypeId), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);//必填
            //Lanravia.Enum.Target	Target	目标
            MySystemDataServiceInit.HasEnumColumnType(MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.Target), MyDataHelperAbstract.IsUnicode).IsRequired()).HasDefaultValue(0);//枚举类型，必填
            //string	Title	标题
            builder.Entity<Channel>().Property(m => m.Title).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);  //字符串
            //string	TitleSub	副标题
            builder.Entity<Channel>().Property(m => m.TitleSub).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);  //字符串
            //string	Icon	原始图标
            builder.Entity<Channel>().Property(m => m.Icon).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);  //字符串
            //string	IconCurrent	选中图标
            builder.Entity<Channel>().Property(m => m.IconCurrent).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);  //字符串
            //string	Banner	横幅
            builder.Entity<Channel>().Property(m => m.Banner).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);  //字符串
            //string	Url	自定义URL
            builder.Entity<Channel>().Property(m => m.Url).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);//必填 字符串

            //int	ChannelWeight	栏目首页权重
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.ChannelWeight), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);//必填
            //long	RazorCshtmlId	栏目首页模板标识
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.RazorCshtmlId), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);//必填
            //string	ChildUrl	下级栏目统一URL
            builder.Entity<Channel>().Property(m => m.ChildUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);  //字符串
            //int	ChildWeight	下级栏目权重
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.ChildWeight), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);//必填
            //long	ChildRazorCshtmlId	下级栏目模板标识
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.ChildRazorCshtmlId), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);//必填
            //long	Pid	绑定页面标识
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.Pid), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);//必填
            //string	SeoTitle	SEO标题
            builder.Entity<Channel>().Property(m => m.SeoTitle).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);//必填 字符串
            //string	SeoKeywords	SEO关键词
            builder.Entity<Channel>().Property(m => m.SeoKeywords).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);  //字符串
            //string	SeoDescription	SEO描述
            builder.Entity<Channel>().Property(m => m.SeoDescription).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);  //字符串
            //string	Profile	简介
            builder.Entity<Channel>().Property(m => m.Profile).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);  //字符串
            //string	TopDes	顶部详情
            builder.Entity<Channel>().Property(m => m.TopDes).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);  //字符串
            //string	ArticleParams	文章参数
            builder.Entity<Channel>().Property(m => m.ArticleParams).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);  //字符串
            //string	Comment	整体布局
            builder.Entity<Channel>().Property(m => m.Comment).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);  //字符串
            //string	text1	自定义参数1
            builder.Entity<Channel>().Property(m => m.text1).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);  //字符串
            //string	text2	自定义参数2
            builder.Entity<Channel>().Property(m => m.text2).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);  //字符串
            //string	text3	自定义参数3
            builder.Entity<Channel>().Property(m => m.text3).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);  //字符串
            //string	text4	自定义参数4
            builder.Entity<Channel>().Property(m => m.text4).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);  //字符串
            //string	text5	自定义参数5
            builder.Entity<Channel>().Property(m => m.text5).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);  //字符串
            //long	LeftId	左
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.LeftId), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);//必填
            //long	RightId	右
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.RightId), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);//必填
            //long	Leveled	级别
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.Leveled), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);//必填
            //long	Count	子孙数
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.Count), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);//必填
            //bool	IsPage	是否单独页面
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.IsPage), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);//必填
            //bool	IsLogin	是否登录可见
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.IsLogin), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);//必填
            //bool	IsDisplay	是否独立栏目
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.IsDisplay), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);//必填
            //bool	IsFooterDisplay	是否底部导航
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.IsFooterDisplay), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);//必填
            //bool	Status	状态
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.Status), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);//必填
            //bool	AllowGiveThumbsup	是否允许点赞
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.AllowGiveThumbsup), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);//必填
            //Lanravia.Enum.ChannelAllowDiscuss	AllowDiscuss	是否禁止评论
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.AllowDiscuss), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(Lanravia.Enum.ChannelAllowDiscuss.不允许留言);//枚举类型，必填
            //DateTime	AddTime	创建时间
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.AddTime), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);  //日期类型，必填
            //string	AddIp	产生IP
            builder.Entity<Channel>().Property(m => m.AddIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);  //字符串
            //DateTime	LastTime	最后操作时间
            MySystemDataServiceInit.IsUnicode(builder.Entity<Channel>().Property(m => m.LastTime), MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);  //日期类型，必填
            //string	LastIp	最后IP变化地址
            builder.Entity<Channel>().Property(m => m.LastIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);  //字符串

            //外键
            builder.Entity<Channel>().HasRequired(x => x.WebInfo).WithMany().HasForeignKey(f => f.WebInfoId).WillCascadeOnDelete(true);
        }


        /// <summary>
        /// Has 45 entries, one for each property configured in ModelCreating and in the same order.
        /// Only ID is flagged true, and ID is the column that ModelCreating sets as the key.
        /// </summary>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // Builds a new dictionary on every call, so a caller can change the returned instance
            // without affecting other callers. When a property is added to or removed from the
            // mapping above, its entry here has to be added or removed too, or this list and the
            // table will no longer match.
            return new Dictionary<string, bool>()
			{
                {"ID",true},
                {"WebInfoId",false},
                {"ParentId",false},
                {"ChannelCode",false},
                {"WebInfoChannelTypeId",false},
                {"Target",false},
                {"Title",false},
                {"TitleSub",false},
                {"Icon",false},
                {"IconCurrent",false},
                {"Banner",false},
                {"Url",false},
                {"ChannelWeight",false},
                {"RazorCshtmlId",false},
                {"ChildUrl",false},
                {"ChildWeight",false},
                {"ChildRazorCshtmlId",false},
                {"Pid",false},
                {"SeoTitle",false},
                {"SeoKeywords",false},
                {"SeoDescription",false},
                {"Profile",false},
                {"TopDes",false},
                {"ArticleParams",false},
                {"Comment",false},
                {"text1",false},
                {"text2",false},
                {"text3",false},
                {"text4",false},
                {"text5",false},
                {"LeftId",false},
                {"RightId",false},
                {"Leveled",false},
                {"Count",false},
                {"IsPage",false},
                {"IsLogin",false},
                {"IsDisplay",false},
                {"IsFooterDisplay",false},
                {"Status",false},
                {"AllowGiveThumbsup",false},
                {"AllowDiscuss",false},
                {"AddTime",false},
                {"AddIp",false},
                {"LastTime",false},
                {"LastIp",false}
			};
        }
        /// <summary>
        /// Gives one combined result: the entity's ID when the write succeeds, or -1 when it fails.
        /// </summary>
        public static long Insert(Channel model)
        {
            // InsertEntity reports only success or failure, so the ID is read from the model
            // itself after the call instead of from the call's return value.
            if (WriteContext.InsertEntity(model))
            {
                // Returns whatever ID the model holds once the insert has succeeded. For example,
                // a row stored as ID 57 makes this return 57.
                return model.ID;
            }
            else
            {
                // On failure the result is always -1, whatever ID the model held before the call,
                // so callers should check for -1 and not reuse model.ID.
                return -1L;
            }
        }
        /// <summary>
        /// Unlike Insert, returns only a single bool for the whole list, so a caller cannot see the
        /// IDs or which rows failed.
        /// </summary>
        public static bool InsertList(IList<Channel> list)
        {
            // Hands the whole list to WriteContext in one call. Whether a partial failure rolls
            // back earlier rows depends on InsertListEntity.
            return WriteContext.InsertListEntity(list);
        }
        /// <summary>
        /// Returns the bool from WriteContext unchanged. This helper does no check of its own on
        /// whether the model exists.
        /// </summary>
        public static bool Update(Channel model)
        {
            return WriteContext.UpdateEntity(model);
        }

        /// <summary>
        /// Deletes by matching a predicate rather than by loading the entity first, so the caller
        /// needs only the key.
        /// </summary>
        public static bool DeletebyId(long id)
        {
            // Because ID is the key, this predicate matches at most one row.
            return WriteContext.DeleteEntity<Channel>(model => model.ID == id);
        }
        /// <summary>
        /// Removes every row whose ID appears in idlist. IDs that match no row are simply left out
        /// of the match, and an empty list matches nothing.
        /// </summary>
        public static bool DeleteList(IList<long> idlist)
        {

            // The lambda captures idlist, so the set of IDs is read when the delete is carried
            // out, not when this line runs.
            return WriteContext.DeleteEntity<Channel>(model => idlist.Contains(model.ID));
        }

        /// <summary>
        /// Returns the single Channel whose key equals Id, or null when no row matches.
        /// </summary>
        public static Channel GetModelbyId(long Id)
        {
            // Reads through the general list query instead of a key lookup. It filters on ID and
            // orders by ID. Because ID is the key, the result holds zero or one item.
            var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            // Checks for null as well as for an empty list, so either outcome from GetAllList ends
            // in the null return below.
            if (list != null && list.Count > 0)
            {
                // Takes the first item. With the key filter above there can be no second item to
                // lose.
                return list[0];
            }
            // Means no matching row, so callers must check for null before using the result.
            return null;
        }


        /// <summary>
        /// Like InsertList, returns one bool for the whole batch and gives no result for each row.
        /// </summary>
        public static bool UpdateList(IList<Channel> list)
        {
            // Sends the entities to WriteContext as given. This helper does not check whether each
            // one already exists.
            return WriteContext.UpdateListEntity(list);
        }
    }
}
