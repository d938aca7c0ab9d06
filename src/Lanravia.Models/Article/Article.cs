/*
 * Holds one article record: private backing fields with plain get/set properties, plus
 * auto-properties for tags, a custom URL, region IDs and numbered text, long, percentage, decimal
 * and bool slots. Field initializers give a new instance empty strings instead of null,
 * TimeHelper.Now for every timestamp, and isShow true, so an article built without further setup
 * is visible and timestamped. The virtual Channel property links the related channel, and
 * SyncAddChannelId is excluded from the mapping by NotMapped. None of the accessors validate or
 * transform values.
 */
using System;

using System.ComponentModel.DataAnnotations;

using System.ComponentModel.DataAnnotations.Schema;//schema


namespace Lanravia.Models
{
    /// <summary>
    /// 信息实体类
    /// </summary>
    [Serializable]
    public class Article : IModels
    {
        #region 字段

        /// <summary>
        /// Primary key, 0 until assigned; AddUserFavorite stores this value in
        /// UserFavorite.ArticleId.
        /// </summary>
        private long _ID;
        /// <summary>
        /// Channel number; AddUserFavorite uses it to fetch the channel from cache and refuses the
        /// article when that channel is missing or disabled.
        /// </summary>
        private long _channelId;
        /// <summary>
        /// Copied into UserFavorite.Title when a favorite is added.
        /// </summary>
        private string _title = string.Empty;
        private string _titleSub = string.Empty;
        /// <summary>
        /// Free-text author name, kept apart from the numeric _ArticleAuthorId; nothing in this
        /// class keeps the two consistent.
        /// </summary>
        private string _Author = string.Empty;
        private long _ArticleAuthorId;
        private string _seoTitle = string.Empty;
        private string _seoKeywords = string.Empty;
        private string _seoDescription = string.Empty;
        /// <summary>
        /// Each timestamp default reads TimeHelper.Now when the instance is created, so
        /// ReleaseTime, addTime, sortTime and lastTime all start at the construction moment.
        /// </summary>
        private DateTime _ReleaseTime = TimeHelper.Now;
        private DateTime _addTime = TimeHelper.Now;
        /// <summary>
        /// IP strings start empty and hold only what callers assign.
        /// </summary>
        private string _addIp = string.Empty;
        private DateTime _sortTime = TimeHelper.Now;
        private DateTime _lastTime = TimeHelper.Now;
        private string _lastIp = string.Empty;
        /// <summary>
        /// True by default, so a new article is shown unless set otherwise; AddUserFavorite treats
        /// false like a missing article.
        /// </summary>
        private bool _isShow = true;
        private bool _isTop;
        private long _clicks;
        /// <summary>
        /// Like count, starting at 0; ArticleManager.UpdateLikes is called with this article's ID
        /// after a member adds or removes a favorite.
        /// </summary>
        private long _likes;
        private string _url = string.Empty;
        /// <summary>
        /// img, image and images are separate fields; only image is copied into UserFavorite.Image.
        /// </summary>
        private string _img = string.Empty;
        private string _image = string.Empty;
        private string _images = string.Empty;
        private string _imagesTitle = string.Empty;
        /// <summary>
        /// Numeric price, 0 by default, stored as decimal.
        /// </summary>
        private decimal _price;
        private string _profile = string.Empty;
        private string _authenticationAbout = string.Empty;
        private string _comment = string.Empty;
        #endregion

        #region 公共属性

        /// <summary>
        /// 编号
        /// </summary>
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }

        /// <summary>
        /// 栏目编号
        /// </summary>
        public long channelId
        {
            set { _channelId = value; }
            get { return _channelId; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string title
        {
            set { _title = value; }
            get { return _title; }
        }

        /// <summary>
        /// 副标题
        /// </summary>
        public string titleSub
        {
            set { _titleSub = value; }
            get { return _titleSub; }
        }

        /// <summary>
        /// 标签
        /// </summary>
        public string Tags { get; set; } = string.Empty;

        /// <summary>
        /// 自定义Url
        /// </summary>
        public string customUrl { get; set; } = string.Empty;

        /// <summary>
        /// 作者
        /// </summary>
        public string Author
        {
            set { _Author = value; }
            get { return _Author; }
        }

        /// <summary>
        /// 作者编号
        /// </summary>
        public long ArticleAuthorId
        {
            set { _ArticleAuthorId = value; }
            get { return _ArticleAuthorId; }
        }

        /// <summary>
        /// SEO标题
        /// </summary>
        public string seoTitle
        {
            set { _seoTitle = value; }
            get { return _seoTitle; }
        }

        /// <summary>
        /// SEO关健词
        /// </summary>
        public string seoKeywords
        {
            set { _seoKeywords = value; }
            get { return _seoKeywords; }
        }

        /// <summary>
        /// SEO描述
        /// </summary>
        public string seoDescription
        {
            set { _seoDescription = value; }
            get { return _seoDescription; }
        }

        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime ReleaseTime
        {
            set { _ReleaseTime = value; }
            get { return _ReleaseTime; }
        }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime addTime
        {
            set { _addTime = value; }
            get { return _addTime; }
        }

        /// <summary>
        /// 添加IP
        /// </summary>
        public string addIp
        {
            set { _addIp = value; }
            get { return _addIp; }
        }

        /// <summary>
        /// 排序时间(统一用排序时间作为判定条件)
        /// </summary>
        public DateTime sortTime
        {
            set { _sortTime = value; }
            get { return _sortTime; }
        }

        /// <summary>
        /// 最近修改时间
        /// </summary>
        public DateTime lastTime
        {
            set { _lastTime = value; }
            get { return _lastTime; }
        }

        /// <summary>
        /// 最近修改IP
        /// </summary>
        public string lastIp
        {
            set { _lastIp = value; }
            get { return _lastIp; }
        }

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool isShow
        {
            // The setter stores any value as given; the visibility rule lives in callers that read
            // isShow, such as AddUserFavorite.
            set { _isShow = value; }
            get { return _isShow; }
        }

        /// <summary>
        /// 首页推荐
        /// </summary>
        public bool IsHome { get; set; }
        
        /// <summary>
        /// 是否置顶
        /// </summary>
        public bool isTop
        {
            set { _isTop = value; }
            get { return _isTop; }
        }

        /// <summary>
        /// 点击数
        /// </summary>
        public long clicks
        {
            set { _clicks = value; }
            get { return _clicks; }
        }

        /// <summary>
        /// 喜欢数
        /// </summary>
        public long likes
        {
            // Plain store with no bounds check; the value is whatever the last writer assigned.
            set { _likes = value; }
            get { return _likes; }
        }

        /// <summary>
        /// 链接
        /// </summary>
        public string url
        {
            set { _url = value; }
            get { return _url; }
        }

        /// <summary>
        /// 缩略图
        /// </summary>
        public string img
        {
            set { _img = value; }
            get { return _img; }
        }


        /// <summary>
        /// 封面图
        /// </summary>
        public string image
        {
            set { _image = value; }
            get { return _image; }
        }
        /// <summary>
        /// 多个图片|分隔
        /// </summary>
        public string images
        {
            set { _images = value; }
            get { return _images; }
        }
        /// <summary>
        /// 图片对应的标题
        /// </summary>
        public string imagesTitle
        {
            set { _imagesTitle = value; }
            get { return _imagesTitle; }
        }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal price
        {
            set { _price = value; }
            get { return _price; }
        }
        /// <summary>
        /// 简介
        /// </summary>
        public string profile
        {
            set { _profile = value; }
            get { return _profile; }
        }
        
        /// <summary>
        /// 附加信息
        /// </summary>
        public string authenticationAbout
        {
            set { _authenticationAbout = value; }
            get { return _authenticationAbout; }
        }

        /// <summary>
        /// 简介
        /// </summary>
        public string comment
        {
            set { _comment = value; }
            get { return _comment; }
        }

        /// <summary>
        /// 省份
        /// </summary>
        public long provinceId { get; set; }
        /// <summary>
        /// 市级
        /// </summary>
        public long cityId { get; set; }
        /// <summary>
        /// 区、县
        /// </summary>
        public long areaId { get; set; }

        /// <summary>
        /// Seventeen generic text slots with no fixed meaning in this class; each defaults to "" so
        /// a fresh instance never returns null from them.
        /// </summary>
        public string text1 { get; set; } = "";
        public string text2 { get; set; } = "";
        public string text3 { get; set; } = "";
        public string text4 { get; set; } = "";
        public string text5 { get; set; } = "";
        public string text6 { get; set; } = "";
        public string text7 { get; set; } = "";
        public string text8 { get; set; } = "";
        public string text9 { get; set; } = "";
        public string text10 { get; set; } = "";
        public string text11 { get; set; } = "";
        public string text12 { get; set; } = "";
        public string text13 { get; set; } = "";
        public string text14 { get; set; } = "";
        public string text15 { get; set; } = "";
        public string text16 { get; set; } = "";
        public string text17 { get; set; } = "";

        /// <summary>
        /// Sixteen generic long slots, each 0 by default.
        /// </summary>
        public long long1 { get; set; }
        public long long2 { get; set; }
        public long long3 { get; set; }
        public long long4 { get; set; }
        public long long5 { get; set; }
        public long long6 { get; set; }
        public long long7 { get; set; }
        public long long8 { get; set; }
        public long long9 { get; set; }
        public long long10 { get; set; }
        public long long11 { get; set; }
        public long long12 { get; set; }
        public long long13 { get; set; }
        public long long14 { get; set; }
        public long long15 { get; set; }
        public long long16 { get; set; }

        /// <summary>
        /// Five percentage values and, below them, five decimal values, all 0 by default; nothing
        /// here limits their range.
        /// </summary>
        public decimal percentage1 { get; set; }
        public decimal percentage2 { get; set; }
        public decimal percentage3 { get; set; }
        public decimal percentage4 { get; set; }
        public decimal percentage5 { get; set; }

        public decimal decimal1 { get; set; }
        public decimal decimal2 { get; set; }
        public decimal decimal3 { get; set; }
        public decimal decimal4 { get; set; }
        public decimal decimal5 { get; set; }

        /// <summary>
        /// False unless set.
        /// </summary>
        public bool isNewEditor { get; set; }

        /// <summary>
        /// Four generic flags, BOOL1 to BOOL4, all false by default.
        /// </summary>
        public bool BOOL1 { get; set; }
        public bool BOOL2 { get; set; }
        public bool BOOL3 { get; set; }
        public bool BOOL4 { get; set; }


        
        /// <summary>
        /// Held as text, unlike the decimal price, and defaults to "".
        /// </summary>
        public string msrPrice { get; set; } = "";
        #endregion

        #region 配置的关系数据
        /// <summary>
        /// Virtual navigation to the related Channel, null until assigned or loaded; the numeric
        /// channelId above is what AddUserFavorite uses for the lookup.
        /// </summary>
        public virtual Channel Channel { get; set; }
        #endregion

        #region 临时用的DbNotMapped
        /// <summary>
        /// 用于同步的时候使用
        /// </summary>
        [NotMapped] // 用来忽略该属性或类型。与NotMapped
        public long? SyncAddChannelId { get; set; }
        #endregion 
    }
}
