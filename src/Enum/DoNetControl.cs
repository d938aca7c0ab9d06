using System.ComponentModel;

namespace Lanravia.Enum
{
    /// <summary>
    /// 表单及搜索控件类型
    /// 各版本对同一控件的不同叫法为别名（数值相同，保存到配置表的值含义一致）；每组第一个为标准名，[Description]为显示名称。
    /// 注意：别名数值相同，ToString()返回组内哪个名称由运行时决定，列举时请按数值去重、按声明顺序取第一个字段。
    /// </summary>
    public enum DoNetControl
    {
        /// <summary>
        /// 单行文本框
        /// </summary>
        [Description("文本框")]
        TextBox = 0, Text = TextBox, text = TextBox, TEXT = TextBox, Input = TextBox, JQ_Text = TextBox, 文本框 = TextBox, 纯文本框 = TextBox, 输入框 = TextBox, 文本框input = TextBox,
        /// <summary>
        /// 多行文本框
        /// </summary>
        [Description("多行文本框")]
        TextArea = 1, 多行文本框 = TextArea, 文本域textarea = TextArea, 多行文本域textarea = TextArea, HTML多行文本框 = TextArea,
        /// <summary>
        /// 富文本编辑器
        /// </summary>
        [Description("HTML编辑器")]
        Editor = 2, 富文本 = Editor, HTML编辑器 = Editor,
        /// <summary>
        /// 单选下拉框（参数为字典或ChosenDisableModel列表，可搜索）
        /// </summary>
        [Description("下拉框")]
        Select = 3, SELECT = Select, 下拉 = Select, 下拉框select = Select, 下拉选择 = Select, 单选下拉框 = Select, ChosenSingle = Select, ChosenDisable = Select, JQ_T_DropDownList = Select, 多选分类 = Select, 弹窗选择框 = Select,
        /// <summary>
        /// 树形下拉框
        /// </summary>
        [Description("树形下拉框")]
        DropDownList_Tree = 4,
        /// <summary>
        /// 是/否两项选择（提示文字以|分隔两项名称）
        /// </summary>
        [Description("单选框")]
        Radio = 5, 单选框 = Radio, 单选框radio = Radio, 开关选择 = Radio, Checkbox = Radio,
        /// <summary>
        /// 日期
        /// </summary>
        [Description("日期")]
        Date = 6, 时间YYYY_MM_DD = Date, 纯日期 = Date,
        /// <summary>
        /// 日期和时间
        /// </summary>
        [Description("日期和时间")]
        DateTime = 7, DATETIME = DateTime, JQ_TimeDate = DateTime, 文本框日期和时间 = DateTime,
        /// <summary>
        /// 数字
        /// </summary>
        [Description("数字")]
        Number = 8, INT = Number,
        /// <summary>
        /// 颜色
        /// </summary>
        [Description("颜色")]
        Color = 9, COLOR = Color,
        /// <summary>
        /// 单图上传
        /// </summary>
        [Description("单图")]
        Image = 10, PHOTO = Image, 单图 = Image,
        /// <summary>
        /// 缩略图上传
        /// </summary>
        [Description("缩略图")]
        Thumbnail = 11, 缩略图 = Thumbnail,
        /// <summary>
        /// 多图片上传（逗号分隔）
        /// </summary>
        [Description("多图片")]
        Images = 12, 多图片 = Images, HTML多图片上传_按钮拖拽及粘贴上传 = Images,
        /// <summary>
        /// 图片列表（UIContextBase.UploaderImageList）
        /// </summary>
        [Description("图文列表")]
        ImageList = 13, 图文列表 = ImageList,
        /// <summary>
        /// 图文组列表（UIContextBase.UploaderImageText）
        /// </summary>
        [Description("图文组列表")]
        ImageTextList = 14, 图文组列表 = ImageTextList,
        /// <summary>
        /// 水印图片（UIContextBase.WaterMarkList）
        /// </summary>
        [Description("水印图片")]
        WaterMark = 15, 水印图片 = WaterMark,
        /// <summary>
        /// 文件上传
        /// </summary>
        [Description("文件")]
        File = 16, 文件 = File,
        /// <summary>
        /// Excel文件上传
        /// </summary>
        [Description("Excel文件")]
        Excel = 17,
        /// <summary>
        /// PDF上传
        /// </summary>
        [Description("PDF")]
        PDF = 18,
        /// <summary>
        /// PDF图文列表（UIContextBase.UploaderPDFTextList）
        /// </summary>
        [Description("PDF图文列表")]
        PDFTextList = 19, PDF图文列表 = PDFTextList,
        /// <summary>
        /// 音频上传
        /// </summary>
        [Description("音频")]
        Audio = 20, 音频 = Audio,
        /// <summary>
        /// 视频上传
        /// </summary>
        [Description("视频")]
        Video = 21, 视频 = Video,
        /// <summary>
        /// 视频列表（UIContextBase.UploaderImageText2）
        /// </summary>
        [Description("视频列表")]
        VideoList = 22, 视频列表 = VideoList,
        /// <summary>
        /// 附件上传
        /// </summary>
        [Description("附件")]
        Attachment = 23, 附件 = Attachment,
        /// <summary>
        /// 压缩包上传
        /// </summary>
        [Description("压缩包")]
        Zip = 24, 压缩包 = Zip,
        /// <summary>
        /// 只显示文字，无输入控件
        /// </summary>
        [Description("显示文字")]
        ShowText = 25, LabelNoControl = ShowText,
        /// <summary>
        /// 显示远程图片（只读）
        /// </summary>
        [Description("远程图片显示")]
        RemoteImage = 26, 远程图片显示 = RemoteImage,
    }
}
