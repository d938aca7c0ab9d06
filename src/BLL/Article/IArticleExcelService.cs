/*
 * Base class for article Excel services: subclasses supply a permission id and a title. Every
 * subclass inherits an upload form whose id is built from Command, which is the runtime class name
 * unless overridden. The form holds a required channel select, a required file input and a
 * read-only tips label, all in one group named by the caller.
 */
using Lanravia.Enum;
using Lanravia.Models;
using static Lanravia.UIContextBase;

namespace Lanravia.BLL
{
    /// <summary>
    /// 文章 excel服务
    /// </summary>
    public abstract class IArticleExcelService
    {
        /// <summary>
        /// 可使用权限ID
        /// </summary>
        public abstract long PermissionId { get; }

        public abstract string GetTitle();

        /// <summary>
        /// Defaults to 0 unless a subclass overrides it.
        /// </summary>
        public virtual long WebChannelTypeId => 0;

        public virtual string Command => GetType().Name;

        public virtual FormValidator GetExcelFormValidator(long webId, long webTypeId, string groupName)
        {
            return SimpleFormValidator("基本信息", Command + "GetExcelFormValidator").SetGroup(groupName)
            .AddFormValidatorItem(op =>
            {
                // Options come from ArticleManager.GetChannelChosenDisable for this site and type;
                // the empty default with a Required validator leaves no channel preselected.
                op.Creat("所属分类", "channelId", DoNetControl.Select).SetDefaultValue("")
                    .SetParam(ArticleManager.GetChannelChosenDisable(webId, webTypeId))
                    .SetOnShow("请选择所属分类", "请选择所属分类", "请选择所属分类", null)
                    .SetInputValidator(new InputValidator(FormValidType.Required, "1", int.MaxValue.ToString(), "请选择所属分类", true, true));
            })
            .AddFormValidatorItem(op =>
            {
                // The uploaded file posts under the field name "title", not a file-specific key.
                op.Creat("上传文件", "title", DoNetControl.File).SetDefaultValue("")
                    .SetOnShow("请选择上传文件", "请选择上传文件", "请选择上传文件", null)
                    .SetInputValidator(new InputValidator(FormValidType.Required, "1", int.MaxValue.ToString(), "请选择上传文件", true, true));
            }).AddFormValidatorItem(op =>
            {
                // Display-only label with no validator; its default value and show message repeat
                // the same text.
                op.Creat("上传说明", "tips", DoNetControl.LabelNoControl).SetDefaultValue("上传模板可以去点击列表右上角导出按钮导出，以标题作为唯一标识，存在则更新不存在则插入。给到文件结构不同，可以选择对应区域，然后在空白单元格右键->选择性粘贴->勾选下方的转置->然后确认")
                    .SetOnShow("上传模板可以去点击列表右上角导出按钮导出，以标题作为唯一标识，存在则更新不存在则插入。给到文件结构不同，可以选择对应区域，然后在空白单元格右键->选择性粘贴->勾选下方的转置->然后确认", "", "");
            });
        }
    }
}
