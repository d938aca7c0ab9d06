using Lanravia.Enum;
using System;

namespace Lanravia
{
    /// <summary>
    /// 站点实体类
    /// </summary>
    [Serializable]
    public class WebInfo : IModels
    {
        /// <summary>编号</summary>
        public long ID { get; set; }
        /// <summary>站点名称</summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>网站标题</summary>
        public string Title { get; set; } = string.Empty;
        /// <summary>是否启用</summary>
        public bool status { get; set; } = true;
        /// <summary>语言(0默认 1简体中文 2繁体中文 …，对应 App_Data/Lang/{语言}.json)</summary>
        public int Language { get; set; }
        /// <summary>模板默认文字所用语言</summary>
        public int DefaultTextLanguage { get; set; }
        /// <summary>前台路径(如 "en/"，根站点为空)</summary>
        public string WebPath { get; set; } = string.Empty;
        /// <summary>后台路径(如 "admin/")</summary>
        public string SysPath { get; set; } = string.Empty;
        /// <summary>绑定域名(多个用逗号分隔)</summary>
        public string YuMing { get; set; } = string.Empty;
        /// <summary>Logo</summary>
        public string Logo { get; set; } = string.Empty;
        /// <summary>手机Logo</summary>
        public string MobileLogo { get; set; } = string.Empty;
        /// <summary>底部HTML({YEAR}替换为当前年份)</summary>
        public string FooterHtml { get; set; } = string.Empty;
        /// <summary>底部脚本</summary>
        public string FooterScript { get; set; } = string.Empty;
        /// <summary>SEO关键词</summary>
        public string seoKeywords { get; set; } = string.Empty;
        /// <summary>SEO描述</summary>
        public string seoDescription { get; set; } = string.Empty;
        /// <summary>最近修改时间(静态文件版本号)</summary>
        public DateTime LastTime { get; set; } = TimeHelper.Now;
        /// <summary>复制方式</summary>
        public CopyWebType CopyWebType { get; set; }
        /// <summary>复制自站点编号</summary>
        public long CopyWebInfoId { get; set; }
        /// <summary>后台添加修改页翻译</summary>
        public string AddEditTranslate { get; set; } = string.Empty;
        /// <summary>后台提示翻译</summary>
        public string AlertTranslate { get; set; } = string.Empty;
        /// <summary>后台列表按钮翻译</summary>
        public string ListButtonTranslate { get; set; } = string.Empty;
        /// <summary>后台列表翻译</summary>
        public string ListGridTranslate { get; set; } = string.Empty;
        /// <summary>后台列表搜索翻译</summary>
        public string ListSearchTranslate { get; set; } = string.Empty;
        /// <summary>添加时间</summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;
    }

    /// <summary>
    /// 栏目类型实体类(频道模块实例)
    /// </summary>
    [Serializable]
    public class WebInfoChannelType : IModels
    {
        /// <summary>编号</summary>
        public long ID { get; set; }
        /// <summary>类型名称</summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>所属站点编号</summary>
        public long TargetWebInfoId { get; set; }
        /// <summary>是否插入附加信息(文案)参数</summary>
        public bool IsSetArticleAbout { get; set; }
        /// <summary>后台文章列表是否可排序</summary>
        public bool IsArticleUseOrder { get; set; }
        /// <summary>排序出错是否提示</summary>
        public bool IsArticleOrderErrorTips { get; set; }
        /// <summary>前台控制器</summary>
        public string ControllerName { get; set; } = string.Empty;
        /// <summary>前台方法(详情页为方法名+Detail)</summary>
        public string ActionName { get; set; } = string.Empty;
        /// <summary>默认模板编号</summary>
        public long RazorCshtmlId { get; set; }
        /// <summary>默认详情模板编号</summary>
        public long ChildRazorCshtmlId { get; set; }
        /// <summary>排序</summary>
        public long Pid { get; set; }
        /// <summary>添加时间</summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;
    }

    /// <summary>
    /// 栏目表单字段配置(列同 ArticleAboutConfig，栏目类型编号0为栏目表单)
    /// </summary>
    [Serializable]
    public class ChannelConfig : IModels
    {
        /// <summary>编号</summary>
        public long ID { get; set; }
        /// <summary>栏目类型编号(栏目表单为0)</summary>
        public long WebInfoChannelTypeId { get; set; }
        /// <summary>排序</summary>
        public long Pid { get; set; }
        /// <summary>字段名</summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>字段标题</summary>
        public string Title { get; set; } = string.Empty;
        /// <summary>控件类型</summary>
        public DoNetControl DoNetControl { get; set; } = DoNetControl.TextBox;
        /// <summary>参数</summary>
        public string Param { get; set; } = string.Empty;
        /// <summary>默认值</summary>
        public string DefaultValue { get; set; } = string.Empty;
        /// <summary>提示</summary>
        public string OnShow { get; set; } = string.Empty;
        /// <summary>是否禁用</summary>
        public bool IsDisabled { get; set; }
        /// <summary>是否显示</summary>
        public bool IsDisplay { get; set; } = true;
        /// <summary>是否必填</summary>
        public bool IsRequired { get; set; }
        /// <summary>最小长度</summary>
        public string MinLength { get; set; } = "0";
        /// <summary>最大长度</summary>
        public string MaxLength { get; set; } = Int64.MaxValue.ToString();
        /// <summary>长度限制错误提示</summary>
        public string LengthError { get; set; } = string.Empty;
        /// <summary>验证方式</summary>
        public FormValidType FormValidType { get; set; }
        /// <summary>验证列表</summary>
        public RegexEnum ValidList { get; set; }
        /// <summary>验证错误提示</summary>
        public string ValidError { get; set; } = string.Empty;
        /// <summary>添加时间</summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;
        /// <summary>添加者IP</summary>
        public string AddIp { get; set; } = string.Empty;
    }

    /// <summary>
    /// 网站配置
    /// </summary>
    [Serializable]
    public class WebConfig : IModels
    {
        /// <summary>编号</summary>
        public long ID { get; set; }
        /// <summary>调试模式(显示复制等按钮)</summary>
        public bool isDeBug { get; set; }
        /// <summary>分类选择是否显示为树</summary>
        public bool IsSelectTree { get; set; } = true;
        /// <summary>IP跳转方式(跳转类全名)</summary>
        public string IPRedirectMode { get; set; } = string.Empty;
        /// <summary>网站图标</summary>
        public string Favicon { get; set; } = string.Empty;
        /// <summary>默认首页</summary>
        public string DefaultPage { get; set; } = string.Empty;
        /// <summary>自定义地址重定向方式</summary>
        public CustomUrlRedirectMode CustomUrlRedirectMode { get; set; }
    }

    /// <summary>
    /// 访问统计配置
    /// </summary>
    [Serializable]
    public class VisitAnalyticsConfig : IModels
    {
        /// <summary>编号</summary>
        public long ID { get; set; }
        /// <summary>是否记录非法访问</summary>
        public bool LogIllegalAccess { get; set; }
    }
}

namespace Lanravia.BLL
{
    /// <summary>
    /// 栏目类型的信息表单字段
    /// </summary>
    [Serializable]
    public class WebInfoChannelTypeList : IModels
    {
        /// <summary>编号</summary>
        public long ID { get; set; }
        /// <summary>栏目类型编号</summary>
        public long WebInfoChannelTypeId { get; set; }
        /// <summary>排序</summary>
        public long Pid { get; set; }
        /// <summary>字段名</summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>字段标题</summary>
        public string Title { get; set; } = string.Empty;
        /// <summary>控件类型</summary>
        public DoNetControl DoNetControl { get; set; } = DoNetControl.TextBox;
        /// <summary>参数</summary>
        public string Param { get; set; } = string.Empty;
        /// <summary>默认值</summary>
        public string DefaultValue { get; set; } = string.Empty;
        /// <summary>提示</summary>
        public string OnShow { get; set; } = string.Empty;
        /// <summary>是否禁用</summary>
        public bool IsDisabled { get; set; }
        /// <summary>是否显示</summary>
        public bool IsDisplay { get; set; } = true;
        /// <summary>是否必填</summary>
        public bool IsRequired { get; set; }
        /// <summary>最小长度</summary>
        public string MinLength { get; set; } = "0";
        /// <summary>最大长度</summary>
        public string MaxLength { get; set; } = Int64.MaxValue.ToString();
        /// <summary>长度限制错误提示</summary>
        public string LengthError { get; set; } = string.Empty;
        /// <summary>验证方式</summary>
        public FormValidType FormValidType { get; set; }
        /// <summary>验证列表</summary>
        public RegexEnum ValidList { get; set; }
        /// <summary>验证错误提示</summary>
        public string ValidError { get; set; } = string.Empty;
        /// <summary>添加时间</summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;
        /// <summary>添加者IP</summary>
        public string AddIp { get; set; } = string.Empty;
    }

    /// <summary>
    /// 前台模板
    /// </summary>
    [Serializable]
    public class RazorCshtml : IModels
    {
        /// <summary>编号</summary>
        public long ID { get; set; }
        /// <summary>站点编号(0为全部站点)</summary>
        public long WebInfoId { get; set; }
        /// <summary>模板文件名(不含.cshtml)</summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>模板标题</summary>
        public string Title { get; set; } = string.Empty;
    }

    /// <summary>
    /// 搜索关键词记录
    /// </summary>
    [Serializable]
    public class SearchKeys : IModels
    {
        /// <summary>编号</summary>
        public long ID { get; set; }
        /// <summary>站点编号</summary>
        public long WebInfoId { get; set; }
        /// <summary>关键词</summary>
        public string KeyText { get; set; } = string.Empty;
        /// <summary>搜索时间</summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;
        /// <summary>搜索IP</summary>
        public string AddIp { get; set; } = string.Empty;
    }

    /// <summary>
    /// 用户上传文件
    /// </summary>
    [Serializable]
    public class UserFiles : IModels
    {
        /// <summary>编号</summary>
        public long ID { get; set; }
        /// <summary>用户编号</summary>
        public long UserID { get; set; }
        /// <summary>文件地址</summary>
        public string FilePath { get; set; } = string.Empty;
        /// <summary>上传时间</summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;
    }
}
