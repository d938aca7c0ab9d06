/*
 * Holds a supplementary record tied to a channel. It carries a subset of Article's fields (titles,
 * SEO text, timestamps, IPs, visibility, images and comment) as backing fields with plain get/set
 * properties, plus eight text slots. New instances get empty strings, TimeHelper.Now for addTime,
 * sortTime and lastTime, and isShow true. A virtual Channel navigation and a NotMapped
 * SyncAddChannelId complete it; unlike Article, it has no counters, price, author or region
 * fields.
 */
using System;

using System.ComponentModel.DataAnnotations;

using System.ComponentModel.DataAnnotations.Schema;//schema


namespace Lanravia.Models
{
    /// <summary>
    /// 信息扩展类实体类
    /// </summary>
    [Serializable]
    public class ArticleAbout : IModels
    {
        #region 字段

        /// <summary>
        /// Primary key, 0 until assigned.
        /// </summary>
        private long _ID;
        /// <summary>
        /// Numeric channel link, kept alongside the virtual Channel property below.
        /// </summary>
        private long _channelId;
        private string _title = string.Empty;
        private string _titleSub = string.Empty;
        private string _seoTitle = string.Empty;
        private string _seoKeywords = string.Empty;
        private string _seoDescription = string.Empty;
        /// <summary>
        /// Three timestamps default to TimeHelper.Now read at construction; unlike Article, there
        /// is no release time here.
        /// </summary>
        private DateTime _addTime = TimeHelper.Now;
        private string _addIp = string.Empty;
        private DateTime _sortTime = TimeHelper.Now;
        private DateTime _lastTime = TimeHelper.Now;
        private string _lastIp = string.Empty;
        /// <summary>
        /// Visible by default, as in Article.
        /// </summary>
        private bool _isShow = true;
        /// <summary>
        /// img, image and images are three independent strings; the setters do not keep them in
        /// step.
        /// </summary>
        private string _img = string.Empty;
        private string _image = string.Empty;
        private string _images = string.Empty;
        private string _imagesTitle = string.Empty;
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
            // The setter accepts any value; hiding depends on callers that read isShow.
            set { _isShow = value; }
            get { return _isShow; }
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
        /// 简介
        /// </summary>
        public string comment
        {
            set { _comment = value; }
            get { return _comment; }
        }
        /// <summary>
        /// Eight generic text slots, each defaulting to string.Empty, so a fresh instance returns
        /// no nulls from them.
        /// </summary>
        public string text1 { get; set; } = string.Empty;
        public string text2 { get; set; } = string.Empty;
        public string text3 { get; set; } = string.Empty;
        public string text4 { get; set; } = string.Empty;
        public string text5 { get; set; } = string.Empty;
        public string text6 { get; set; } = string.Empty;
        public string text7 { get; set; } = string.Empty;
        public string text8 { get; set; } = string.Empty;
        #endregion

        #region 配置的关系数据
        /// <summary>
        /// Virtual navigation to the related Channel, null until assigned or loaded.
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
