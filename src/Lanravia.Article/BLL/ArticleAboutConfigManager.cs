/*
 * Manages ArticleAboutConfig records, each describing one form field of a channel type: its label,
 * field name, control, parameter template, display flags and validation limits. GetGrid and the
 * two-argument GetFormValidator describe the admin screens for the config records themselves.
 * Insert and Update run that validator, check that the (channel type, name) pair is unique and
 * that the site exists, write through ArticleAboutConfigServices, and on success call RemoveCache.
 * The four-argument GetFormValidator turns the displayed configs of one channel type, ordered by
 * Pid, into a cached article-editing form. Menu and default-config builders only create objects
 * and return them to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Web;
using Lanravia.Models;
using Lanravia.Enum;
using Lanravia.Member;
using System.Linq.Expressions;

namespace Lanravia
{
    /// <summary>
    /// 文案管理(Lanravia.ArticleAboutConfigManager)
    /// Lanravia.Models.ArticleAboutConfig
    /// </summary>
    public class ArticleAboutConfigManager
    {
        #region 操作url
        /// <summary>
        /// 当前操作url
        /// </summary>     
        public static string Command
        {
            get
            {
                // Command is reused as the grid id, the prefix of the permission keys checked in
                // GetGrid (for example "ArticleAboutConfigEdit"), the action URLs and every cache
                // key in this class. Changing it moves all of them at once, and RemoveCache
                // depends on the shared "ArticleAboutConfig_" prefix.
                return "ArticleAboutConfig";
            }
        }
        #endregion

        #region 获取FlexiGrid表格控件
        /// <summary>
        /// 获取FlexiGrid表格控件
        /// </summary>
        /// <returns></returns>
        public static UIContextBase.FlexiGrid GetGrid(long webId)
        {
            // Channel type names are keyed by the long id, so the column can look up
            // m.WebInfoChannelTypeId directly, with "--" passed as the fallback text.
            var channelTypeList = Lanravia.BLL.WebInfoChannelTypeManager.GetDictionaryList(webId);
            // The control list is keyed by the DoNetControl enum's ToString, which is why the
            // column converts m.DoNetControl to a string before the lookup.
            var dlist = UI.GetDoNetControlList();
            UIContextBase.FlexiGrid table = UIContextBase.SimpleGrid("Article_ApiManager", Command + "List").SetUsePager(true)
                .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<ArticleAboutConfig>(m => m.ID), false, "left", 50, false, false, ""))
                .AddGridColumn(new GridColumn("栏目类型", "WebInfoChannelTypeId", GridServiceFun.Creat<ArticleAboutConfig>(m => channelTypeList.GetStringValue(m.WebInfoChannelTypeId, "--")), false, "left", 100, false, false, ""))
                .AddGridColumn(new GridColumn("标题", "Title", GridServiceFun.Creat<ArticleAboutConfig>(m => m.Title), false, "left", 100, false, false, ""))
                .AddGridColumn(new GridColumn("名称", "Name", GridServiceFun.Creat<ArticleAboutConfig>(m => m.Name), false, "left", 100, false, false, ""))
                .AddGridColumn(new GridColumn("必填", "IsRequired", GridServiceFun.Creat<ArticleAboutConfig>(m => m.IsRequired ? "必填" : ""), false, "left", 50, false, false, ""))
                .AddGridColumn(new GridColumn("排序", "Pid", GridServiceFun.Creat<ArticleAboutConfig>(m => m.Pid), false, "left", 60, false, false, ""))
                .AddGridColumn(new GridColumn("显示", "IsDisplay", GridServiceFun.Creat<ArticleAboutConfig>(m => m.IsDisplay ? "显示" : "隐藏"), false, "left", 60, false, false, ""))
                .AddGridColumn(new GridColumn("控件", "DoNetControl", GridServiceFun.Creat<ArticleAboutConfig>(m => dlist.GetStringValue(m.DoNetControl.ToString(), "")), false, "left", 100, false, false, ""));
            // Row and toolbar buttons are added only for a signed-in admin. Without an identity or
            // user model the grid still has its columns and search boxes but no edit, add, copy or
            // delete actions.
            AuthorizeIdentity<Lanravia.Models.PermissionsAdmin> identity = AuthorizeIHelper.GetPrincipal< Lanravia.Models.PermissionsAdmin>();
            if (identity != null && identity.UserModel != null)
            {
                // Each action is gated by its own menu key (Command plus Edit, Add or Delete), so
                // an admin may, for example, add records without being able to delete them.
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Edit").success)
                {
                    // The {id} placeholder in the URL is filled per row from the ID column,
                    // producing a link such as ArticleAboutConfigEdit?id=5.
                    table.AddGridColumnButton(new GridColumnButton("Article_Manager", Lanravia.Enum.GridColumnButtonType.主键后缀, "修改", "Edit_ID", GridServiceFun.Creat<ArticleAboutConfig>(m => m.ID), "edit", Command + "Edit?id={id}", "", false, "center", 60, false, false));
                }
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Add").success)
                {
                    table.AddGridButton(new GridButton("Article_Manager", Lanravia.Enum.GridButtonType.选中都传链接, "Add", "添加", Command + "Add", "add", " "));
                    // The copy button needs both the Add permission and the site config's isDeBug
                    // flag. With debug off, nobody sees it.
                    if (WebConfigManager.GetConfigByCache().isDeBug)
                    {
                        table.AddGridButton(new GridButton("Article_ApiManager", Lanravia.Enum.GridButtonType.选中传ID, "Post", "复制", Command + "Copy", "post", " "));
                    }
                }
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Delete").success)
                {
                    table.AddGridButton(new GridButton("Article_ApiManager", Lanravia.Enum.GridButtonType.选中传ID, "Delete", "删除", Command + "Delete", "delete", " "));
                }
            }
            // The channel-type search box takes the string-keyed dictionary from
            // GetWebInfoChannelType, not the long-keyed one used by the column above.
            table.AddGridSearch(new GridSearch(Lanravia.Enum.DoNetControl. 下拉选择, false, "WebInfoChannelTypeId", "所属栏目类型", "", 0, GetWebInfoChannelType(webId), ""))
                .AddGridSearch(new GridSearch(Lanravia.Enum.DoNetControl. 纯文本框, true, "Title", "参数标题", "", 0, "", ""))
                .AddGridSearch(new GridSearch(Lanravia.Enum.DoNetControl. 纯文本框, true, "Name", "参数名", "", 0, "", ""));
            return table;
        }
        #endregion

        #region 获取表单验证
        /// <summary>
        /// 获取表单验证
        /// </summary>
        /// <returns></returns>
        public static UIContextBase.FormValidator GetFormValidator(long webId,string groupName = "1")
        { 
            // Validator for the config record form itself. Insert and Update call it with group
            // "1" and run Check against the posted model. Dropdowns use 字符串限制 with min "1" and max
            // int.MaxValue, which makes a selection required. Pid must be a number from 0 to
            // long.MaxValue. DefaultValue has no input validator, so any text passes. For the
            // three radio fields, the first OnShow text carries the "yes|no" labels. The choices
            // for Name come from ArticleAboutManager.GetColumnList.
            return UIContextBase.SimpleFormValidator("基本信息", Command + "GetFormValidator").SetGroup(groupName)
                .AddFormValidatorItem(op => op.Creat("栏目类型", "WebInfoChannelTypeId", Lanravia.Enum.DoNetControl. 下拉选择).SetDefaultValue("").SetParam(GetWebInfoChannelType(webId)).SetOnShow("请选择栏目类型", "请选择栏目类型", "请选择栏目类型", null).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 字符串限制, "1", int.MaxValue.ToString(), "请选择栏目类型")))
                .AddFormValidatorItem(op => op.Creat("标题", "Title", Lanravia.Enum.DoNetControl. 纯文本框).SetDefaultValue("").SetOnShow("请输入标题", "请输入标题", "标题不能留空", null).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 字符串限制, "1", "100", "标题请输入1-100字符"))) 
                .AddFormValidatorItem(op => op.Creat("字段名", "Name", Lanravia.Enum.DoNetControl. 下拉选择).SetDefaultValue("").SetOnShow("请选择字段名", "请选择字段名", "请选择字段名", null).SetParam(Lanravia.BLL.ArticleAboutManager.GetColumnList()).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 字符串限制, "1", int.MaxValue.ToString(), "请选择字段名")) )
                .AddFormValidatorItem(op => op.Creat("控件", "DoNetControl", Lanravia.Enum.DoNetControl. 下拉选择).SetDefaultValue("").SetParam(UI.GetDoNetControlList()).SetOnShow("请选择控件", "请选择控件", "请选择控件", null).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 字符串限制, "1", int.MaxValue.ToString(), "请选择控件")))
                .AddFormValidatorItem(op => op.Creat("排序", "Pid", Lanravia.Enum.DoNetControl. 纯文本框).SetDefaultValue("").SetOnShow("请输入排序", "请输入排序", "排序不能留空", null).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 数字限制, "0", long.MaxValue.ToString(), "排序请输入[0-" + long.MaxValue + "]之间的数字")))
                .AddFormValidatorItem(op => op.Creat("参数", "Param", Lanravia.Enum.DoNetControl. 纯文本框).SetDefaultValue("").SetOnShow("请输入参数", "请输入参数", "", null).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 字符串限制, "0", "200", "参数请输入200字符以内")))
                .AddFormValidatorItem(op => op.Creat("默认值", "DefaultValue", Lanravia.Enum.DoNetControl. 纯文本框).SetDefaultValue("").SetOnShow("请输入默认值", "请输入默认值", "", null))
                .AddFormValidatorItem(op => op.Creat("默认提示", "OnShow", Lanravia.Enum.DoNetControl. 纯文本框).SetDefaultValue("").SetOnShow("请输入默认提示", "请输入默认提示", "", null).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 字符串限制, "0", "500", "默认提示请输入500字符以内")))
                .AddFormValidatorItem(op => op.Creat("是否显示", "IsDisplay", Lanravia.Enum.DoNetControl. 单选框).SetDefaultValue("").SetOnShow("显示|隐藏", "请选择是否显示", "", null))
                .AddFormValidatorItem(op => op.Creat("禁止操作", "IsDisabled", Lanravia.Enum.DoNetControl. 单选框).SetDefaultValue("").SetOnShow("禁止操作|允许操作", "请选择是否禁止操作", "", null))
                .AddFormValidatorItem(op => op.Creat("必填项", "IsRequired", Lanravia.Enum.DoNetControl. 单选框).SetDefaultValue("").SetOnShow("必填项|可选项", "请选择是否必填项", "", null))
                .AddFormValidatorItem(op => op.Creat("限制类型", "FormValidType", Lanravia.Enum.DoNetControl. 下拉选择).SetDefaultValue("").SetParam(UI.GetFormValidTypeList()).SetOnShow("请选择限制类型", "请选择限制类型", "请选择限制类型", null).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 字符串限制, "1", int.MaxValue.ToString(), "请选择限制类型")))
                .AddFormValidatorItem(op => op.Creat("最小值", "MinLength", Lanravia.Enum.DoNetControl. 纯文本框).SetDefaultValue("").SetOnShow("请输入最小值", "请输入最小值", "", null).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 字符串限制, "0", "100", "最小值请选择100字符以内")))
                .AddFormValidatorItem(op => op.Creat("最大值", "MaxLength", Lanravia.Enum.DoNetControl. 纯文本框).SetDefaultValue("").SetOnShow("请输入最大值", "请输入最大值", "", null).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 字符串限制, "0", "100", "最大值请选择100字符以内")))
                .AddFormValidatorItem(op => op.Creat("校验错误提示", "LengthError", Lanravia.Enum.DoNetControl. 纯文本框).SetDefaultValue("").SetOnShow("请输入校验错误提示", "请输入校验错误提示", "", null).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 字符串限制, "0", "500", "校验错误提示请输入500字符以内")))
                .AddFormValidatorItem(op => op.Creat("正则验证", "ValidList", Lanravia.Enum.DoNetControl. 下拉选择).SetDefaultValue("").SetParam(UI.GetValidTypeList()).SetOnShow("请选择正则验证", "请选择正则验证", "", null).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 字符串限制, "0", int.MaxValue.ToString(), "请选择正则验证")))
                .AddFormValidatorItem(op => op.Creat("正则错误提示", "ValidError", Lanravia.Enum.DoNetControl. 纯文本框).SetDefaultValue("").SetOnShow("请输入正则错误提示", "请输入正则错误提示", "", null).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 字符串限制, "0", "500", "正则错误提示请输入500字符以内")))
                ;
        }
        #endregion
        #region 获取所有栏目类型值(Dictionary)
        /// <summary>
        /// Re-keys the channel type dictionary with string keys for dropdown controls, so {3: "新闻"}
        /// becomes {"3": "新闻"}. If the source is null, an empty dictionary is returned instead of
        /// null.
        /// </summary>
        public static Dictionary<string, string> GetWebInfoChannelType(long webId)
        {
            Dictionary<long, string> channelTypeList = Lanravia.BLL.WebInfoChannelTypeManager.GetDictionaryList(webId);
            Dictionary<string, string> dlist = new Dictionary<string, string>();
            if (channelTypeList != null)
            {
                foreach (var li in channelTypeList)
                {
                    // Dictionary.Add throws on duplicate keys, but keys come from a dictionary
                    // whose long keys are already unique, so their strings are too.
                    dlist.Add(li.Key.ToString(), li.Value);
                }
            }
            return dlist;
        }
        #endregion
        #region 清空缓存
        /// <summary>
        /// Every cache key written in this class starts with Command + "_". That covers single
        /// records, per-channel lists and built form validators, so one prefix removal clears all
        /// of them after any write.
        /// </summary>
        public static void RemoveCache()
        {
            CacheHelper.RemoveStart(Command + "_");
        }
        #endregion
        #region 添加
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model">要添加的对象</param>
        /// <returns></returns>
        public static ResultModel Insert(ArticleAboutConfig model, long webId)
        {
            // Codes in the 10000 range identify insert outcomes. Each branch below overwrites r
            // with its own success flag, code and message.
            ResultModel r = new ResultModel(Command);
            if (model == null)
            {
                r.Set(false, 10000, "获取信息失败！");
            }
            else
            {
                // r is replaced by the validator's result. When the check fails, that result is
                // returned unchanged and no later check runs.
                r = GetFormValidator(webId, "1").Check(model, false);
                if (r.success)
                {
                    r.Set(Command);
                    // A record that picks a regex rule must also carry the message shown when the
                    // regex fails, because the dynamic form passes ValidError to the
                    // RegexValidator. The checks run in order: regex message (10002), site exists
                    // (10001), name not yet used in the channel type (10003).
                    if (model.ValidList != Lanravia.Enum.RegexEnum. 无 && string.IsNullOrWhiteSpace(model.ValidError))
                    {
                        r.Set(false, 10002, "请输入正则错误提示!");
                    }
                    else if (WebInfoManager.GetModelbyCacheId(webId) == null)
                    {
                        r.Set(false, 10001, "当前目录不存在，请刷新后再试！");
                    }
                    else if (GetModelbyName(model.WebInfoChannelTypeId, model.Name) != null)
                    {
                        // Uniqueness is per channel type. The same Name may exist under a
                        // different WebInfoChannelTypeId.
                        r.Set(false, 10003, "该目录已存在该字段信息!");
                    }
                    else
                    {
                        // AddTime and AddIp are always stamped here, overwriting whatever the
                        // posted model carried.
                        model.AddTime = TimeHelper.Now;
                        model.AddIp = IPUrlHelper.GetIP();
                        // The DAL returns the new key. Any value of 0 or below is treated as
                        // failure, and the cache is left untouched in that case.
                        model.ID = Lanravia.DAL.ArticleAboutConfigServices.Insert(model);
                        if (model.ID > 0)
                        {
                            RemoveCache();
                            r.Set(true, 10004, "操作成功！", model);
                        }
                        else
                        {
                            r.Set(false, 10005, "操作失败！");
                        }
                    }
                }
            }
            return r;
        }

        #endregion

        #region 修改
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model">要修改的对象</param>
        /// <returns></returns>
        public static ResultModel Update(ArticleAboutConfig model, long webId)
        {
            // Codes in the 20000 range identify update outcomes. The checks follow the same order
            // as Insert, then the stored row is loaded.
            ResultModel r = new ResultModel(Command);
            if (model == null)
            {
                r.Set(false, 20000, "获取信息失败！");
            }
            else
            {
                r = GetFormValidator(webId, "1").Check(model, false);
                if (r.success)
                {
                    r.Set(Command);
                    if (model.ValidList != Lanravia.Enum.RegexEnum. 无 && string.IsNullOrWhiteSpace(model.ValidError))
                    {
                        r.Set(false, 20001, "请输入正则错误提示!");
                    }
                    else if (WebInfoManager.GetModelbyCacheId(webId) == null)
                    {
                        r.Set(false, 20002, "当前目录不存在，请刷新后再试！");
                    }
                    else
                    {
                        // The duplicate check ignores the record being edited. Saving a record
                        // with its own existing Name passes, while taking another record's Name in
                        // the same channel type fails with 20003.
                        ArticleAboutConfig sameName = GetModelbyName(model.WebInfoChannelTypeId, model.Name);
                        if (sameName != null && sameName.ID != model.ID)
                        {
                            r.Set(false, 20003, "该目录已存在该字段信息!");
                        }
                        else
                        {
                            // The stored row is loaded after validation, so an ID that no longer
                            // exists is reported as 20004 rather than creating a new row.
                            ArticleAboutConfig oldModel = GetModelbyId(model.ID);//获取更改前的对象
                            if (oldModel == null)
                            {
                                r.Set(false, 20004, "未找到该信息！");
                            }
                            else
                            {
                                // The stored object oldModel, not the posted model, is what goes
                                // to the DAL and back in the result. The stored row therefore
                                // keeps whatever SetChangeValue does not carry over from model
                                // using the validator's item list.
                                UI.SetChangeValue(oldModel, model, GetFormValidator(webId, "1").GetFormValidatorItemArray(), null);
                                if (Lanravia.DAL.ArticleAboutConfigServices.Update(oldModel))
                                {
                                    RemoveCache();
                                    r.Set(true, 20005, "操作成功！", oldModel);
                                }
                                else
                                {
                                    r.Set(false, 20006, "操作失败！");
                                }
                            }
                        }
                    }
                }
            }
            return r;
        }

        #endregion

        #region 根据ID获取对象Lanravia.ArticleAboutConfig
        /// <summary>
        /// 根据ID获取对象Lanravia.ArticleAboutConfig
        /// </summary>
        /// <param name="ID">唯一键</param>
        /// <returns></returns>
        public static ArticleAboutConfig GetModelbyId(long ID)
        {
            // Reads straight from the DAL with no cache. Use GetModelbyCacheId for the cached
            // path.
            return Lanravia.DAL.ArticleAboutConfigServices.GetModelbyId(ID);
        }

        public static ArticleAboutConfig GetModelbyName(long webInfoChannelTypeId, string name)
        {
            // Asks for at most one row, ordered by ID ascending. If duplicates of a (channel type,
            // name) pair ever existed, the lowest ID would be returned. Returns null when nothing
            // matches.
            IList<ArticleAboutConfig> list = GetAllList(1, m => m.WebInfoChannelTypeId == webInfoChannelTypeId && m.Name == name, m => m.ID, false);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
        public static ArticleAboutConfig GetModelbyCacheId(long id)
        {
            // Read-through cache keyed "ArticleAboutConfig_" plus the id. Only found records are
            // cached, so an id with no row queries the database on every call.
            ArticleAboutConfig model = (ArticleAboutConfig)CacheHelper.Get(Command + "_" + id.ToString());
            if (model == null)
            {
                model = GetModelbyId(id);
                if (model != null)
                {
                    CacheHelper.Set(Command + "_" + id.ToString(), model);
                }
            }
            return model;
        }
        #endregion

        #region 根据ID删除

        /// <summary>
        /// 根据ID删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultModel DeletebyId(long id, long webId)
        {
            ResultModel r = new ResultModel(Command);
            // The existence check happens before the delete. A missing id returns 3000 without
            // calling the DAL, and the cache is cleared only when the DAL reports success.
            if (GetModelbyId(id) == null)
            {
                r.Set(false, 3000, "该条信息不存在！");
            }
            else if (Lanravia.DAL.ArticleAboutConfigServices.DeletebyId(id))
            {
                RemoveCache();
                r.Set(true, 3002, "操作成功！成功删除了1条数据！");
            }
            else
            {
                r.Set(false, 3003, "操作失败！");
            }
            return r;
        }
        #endregion

        #region 根据ID列表批量删除

        /// <summary>
        /// 根据ID列表批量删除
        /// </summary>
        /// <param name="idlist">要删除的ID列表</param>
        /// <returns>操作结果</returns>
        public static ResultModel DeleteList(IList<long> idlist, long webId)
        {
            ResultModel r = new ResultModel(Command);
            // Codes here mix the 4000 and 3000 ranges. Both empty input and input matching no rows
            // return 4000.
            if (idlist == null || idlist.Count == 0)
            {
                r.Set(false, 4000, "请选择要删除的信息！");
            }
            else
            {
                // The requested ids are first resolved to rows that exist, and only those ids are
                // passed to the DAL. For example, [5, 9] where only 5 exists deletes just [5] and
                // still reports success.
                IList<ArticleAboutConfig> models = GetAllList(0, m => idlist.Contains(m.ID), null, false);
                if (models == null || models.Count == 0)
                {
                    r.Set(false, 4000, "请选择要删除的信息！");
                }
                else
                {
                    List<long> ids = new List<long>();
                    foreach (var li in models)
                    {
                        ids.Add(li.ID);
                    }
                    if (Lanravia.DAL.ArticleAboutConfigServices.DeleteList(ids))
                    {
                        RemoveCache();
                        r.Set(true, 3004, "操作成功！");
                    }
                    else
                    {
                        r.Set(false, 3005, "操作失败！");
                    }
                }
            }
            return r;

        }
        #endregion

        #region 复制
        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="idlist">要复制的ID列表</param>
        /// <returns></returns>
        public static ResultModel CopyList(IList<long> idlist)
        {
            ResultModel r = new ResultModel(Command);
            // Codes in the 5000 range identify copy outcomes. Empty input returns 5000, and ids
            // that match no rows return 5002.
            if (idlist == null || idlist.Count == 0)
            {
                r.Set(false, 5000, "请选择要复制的信息！");
            }
            else
            {
                IList<ArticleAboutConfig> configs = GetAllList(0, m => idlist.Contains(m.ID), null, false);
                if (configs == null || configs.Count == 0)
                {
                    r.Set(false, 5002, "请选择要复制的信息！");
                }
                else
                {
                    List<ArticleAboutConfig> copies = new List<ArticleAboutConfig>();
                    foreach (var li in configs)
                    {
                        // Each stored record is copied onto a fresh ArticleAboutConfig through
                        // CopyToModel. The copies are inserted together in one InsertList call.
                        copies.Add(li.CopyToModel(new ArticleAboutConfig()));
                    }
                    // The copies keep their WebInfoChannelTypeId and Name as copied, and Insert's
                    // per-channel name check is not applied on this path.
                    if (Lanravia.DAL.ArticleAboutConfigServices.InsertList(copies))
                    {
                        RemoveCache();
                        r.Set(true, 5003, "操作成功！");
                    }
                    else
                    {
                        r.Set(false, 5004, "操作失败！");
                    }
                }
            }
            return r;
        }
        #endregion

        #region 分页获取列表
        /// <summary>
        /// 分页获取列表
        /// </summary>
        /// <param name="pageIndex">页码</param>
        /// <param name="doCount">总记录数</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="linqOrder">linq排序</param>
        /// <param name="isDesc">是否倒序</param>
        /// <param name="linqWhere">linq查询条件</param>
        /// <returns>IList<Lanravia.Models.ArticleAboutConfig></returns>
        public static IList<ArticleAboutConfig> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<ArticleAboutConfig, object>> linqOrder = null, bool isDesc = false, Expression<Func<ArticleAboutConfig, bool>> linqWhere = null)
        {
            // Paging pass-through to the shared data service. doCount receives the total match
            // count, with one sort key and direction.
            return Lanravia.MySystemData.MySystemDataServiceBase<ArticleAboutConfig>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }
        /// <summary>
        /// 分页获取列表
        /// </summary>
        /// <param name="pageIndex">页码</param>
        /// <param name="doCount">总记录数</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="linqOrder">linq排序（参数1lambda表达式参数2是否降序）</param>
        /// <param name="linqWhere">linq查询条件</param>
        /// <returns>IList<Lanravia.Models.ArticleAboutConfig></returns>
        public static IList<ArticleAboutConfig> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<ArticleAboutConfig, object>>, bool> linqOrder, Expression<Func<ArticleAboutConfig, bool>> linqWhere = null)
        {
            // Same paging call, but with a dictionary of sort expressions, each mapped to its own
            // descending flag, for multi-key ordering.
            return Lanravia.MySystemData.MySystemDataServiceBase<ArticleAboutConfig>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }
        #endregion

        #region 根据条件获取列表
        /// <summary>
        /// 根据条件获取列表
        /// </summary>
        /// <param name="count">获取条数,0为全部</param>
        /// <param name="linqWhere">linq查询条件</param>
        /// <param name="linqOrder">linq排序</param>
        /// <param name="isDesc">是否倒序</param>
        /// <returns>IList<Lanravia.Models.ArticleAboutConfig></returns>
        public static IList<ArticleAboutConfig> GetAllList(int count = 0, Expression<Func<ArticleAboutConfig, bool>> linqWhere = null, Expression<Func<ArticleAboutConfig, object>> linqOrder = null, bool isDesc = false)
        {
            // Non-paged query. count 0 returns every match, and a positive count limits the rows,
            // as GetModelbyName does with 1.
            return Lanravia.MySystemData.MySystemDataServiceBase<ArticleAboutConfig>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }
        /// <summary>
        /// 根据条件获取列表
        /// </summary>
        /// <param name="count">获取条数,0为全部</param>
        /// <param name="linqWhere">linq查询条件</param>
        /// <param name="linqOrder">linq排序（参数1lambda表达式参数2是否降序）</param>
        /// <returns>IList<Lanravia.Models.ArticleAboutConfig></returns>
        public static IList<ArticleAboutConfig> GetAllList(int count, Expression<Func<ArticleAboutConfig, bool>> linqWhere, Dictionary<Expression<Func<ArticleAboutConfig, object>>, bool> linqOrder)
        {
            // Non-paged query with the multi-key sort dictionary.
            return Lanravia.MySystemData.MySystemDataServiceBase<ArticleAboutConfig>.GetAllList(count, linqWhere, linqOrder);
        }
        #endregion
        #region 获取标签
        public static IList<ArticleAboutConfig> GetCacheList(long webInfoChannelTypeId)
        {
            // Per-channel-type list of displayed configs, cached under
            // "ArticleAboutConfig_GetCacheList_" plus the channel type id and cleared by
            // RemoveCache.
            IList<ArticleAboutConfig> models = (IList<ArticleAboutConfig>)CacheHelper.Get(Command + "_GetCacheList_" + webInfoChannelTypeId.ToString());
            if (models == null)
            {
                // MyExtensions.True starts a predicate that matches every row. And narrows it to
                // the channel type and IsDisplay, and the result is sorted by Pid ascending.
                Expression<Func<ArticleAboutConfig, bool>> whereExp = MyExtensions.True<ArticleAboutConfig>();
                whereExp = whereExp.And(m => m.WebInfoChannelTypeId == webInfoChannelTypeId && m.IsDisplay);
                models = GetAllList(0, whereExp, m => m.Pid, false);
                // Empty or null results are not cached, so a channel type with no displayed
                // configs queries the database on every call.
                if (models != null && models.Count > 0)
                {
                    CacheHelper.Set(Command + "_GetCacheList_" + webInfoChannelTypeId.ToString(), models);
                }
            }
            return models;
        }
        /// <summary>
        /// Counts matching rows through the shared data service. A null filter is passed through as
        /// is.
        /// </summary>
        public static long GetCount(Expression<Func<ArticleAboutConfig, bool>> linqWhere = null)
        {
            return Lanravia.MySystemData.MySystemDataServiceBase<ArticleAboutConfig>.GetCount(linqWhere);
        }

        #endregion
        #region 获取表单验证
        /// <summary>
        /// 获取表单验证
        /// </summary>
        /// <returns></returns>
        public static UIContextBase.FormValidator GetFormValidator(bool isInsert, long webId, long webInfoChannelTypeId, string groupName, string noId = "")
        {
            // realWebId is resolved on every call, even on a cache hit, but it is not part of the
            // cache key. Only the {realWebId} placeholder uses it.
            long realWebId = WebInfoManager.GetRealChannelTypeWebId(webId);
            // The cache key combines isInsert, webId, the channel type, noId and groupName. For
            // example, isInsert true, webId 12, type 3, noId "" and group "1" give
            // "ArticleAboutConfig_GetCacheGetFormValidator_True_12_3__1". Any config write clears
            // these keys through RemoveCache.
            return CacheHelper.GetOrSet(Command + "_GetCacheGetFormValidator_" + isInsert + "_" + webId.ToString() + "_" + webInfoChannelTypeId.ToString() + "_" + noId + "_" + groupName, () =>
            {
                // The validator name includes the channel type id, so forms of different channel
                // types get different names.
                UIContextBase.FormValidator v = UIContextBase.SimpleFormValidator("基本信息", Command + "_GetFormValidator_" + webInfoChannelTypeId.ToString()).SetGroup(groupName);
                Expression<Func<ArticleAboutConfig, bool>> whereExp = MyExtensions.True<ArticleAboutConfig>();
                whereExp = whereExp.And(m => m.WebInfoChannelTypeId == webInfoChannelTypeId && m.IsDisplay);
                // This runs the same query as GetCacheList but reads the database directly. Each
                // displayed config becomes one form item, in Pid order.
                IList<ArticleAboutConfig> list = GetAllList(0, whereExp, m => m.Pid, false);
                if (list != null && list.Count > 0)
                {
                    foreach (var li in list)
                    {
                        v.AddFormValidatorItem(op =>
                        {
                            // Param is a template. With webId 12 and channel type 3,
                            // "GetChannelChosenDisable({webId},{WebInfoChannelTypeId})" becomes
                            // "GetChannelChosenDisable(12,3)", and {noId} is replaced by noId
                            // wrapped in double quotes. A null Param becomes "". When OnShow is
                            // blank, the title plus "是必填项" is used for the first two prompts, and
                            // the third prompt is filled only for required fields. LengthError
                            // falls back to OnShow, and null MinLength or MaxLength become "".
                            op
                            .Creat(li.Title, li.Name, li.DoNetControl)
                            .SetDefaultValue(li.DefaultValue)
                            .SetParam((li.Param ?? "")
                                .Replace("{realWebId}", realWebId.ToString())
                                .Replace("{webId}", webId.ToString())
                                .Replace("{noId}", "\"" + noId + "\"")
                                .Replace("{WebInfoChannelTypeId}", webInfoChannelTypeId.ToString()))
                            .SetDisable(li.IsDisabled)
                            .SetDisplay(li.IsDisplay)
                            .SetOnShow(string.IsNullOrWhiteSpace(li.OnShow) ? li.Title + "是必填项" : li.OnShow, string.IsNullOrWhiteSpace(li.OnShow) ? li.Title + "是必填项" : li.OnShow, li.IsRequired ? (string.IsNullOrWhiteSpace(li.OnShow) ? li.Title + "是必填项" : li.OnShow) : "", null)
                            .SetInputValidator(new Lanravia.InputValidator(li.FormValidType, li.MinLength ?? "", li.MaxLength ?? "", string.IsNullOrWhiteSpace(li.LengthError) ? li.OnShow : li.LengthError));
                            // A regex check is attached only when a rule other than 无 is chosen.
                            // It uses that single rule, the 包含 comparison and case-insensitive
                            // matching, and shows ValidError on failure.
                            if (li.ValidList != Lanravia.Enum.RegexEnum. 无)
                            {
                                op.SetRegexValidator(new Lanravia.RegexValidator(new RegexEnum[]{
                                    li.ValidList
                                }
                                , li.ValidError, Lanravia.Enum.RegexValidatorCompareType. 包含, Lanravia.Enum.RegexValidatorParam. 忽略大小写));
                            }
                        });

                    }
                    // The sync field is added only to insert forms, and only when some sites are
                    // listed by GetAllListbyCacheSyncAddId for this webId. Because this sits
                    // inside the non-empty config check, a channel type with no displayed configs
                    // gets no sync field either.
                    if (isInsert)
                    {
                        IList<WebInfo> webList = WebInfoManager.GetAllListbyCacheSyncAddId(0, webId);
                        if (webList != null && webList.Any())
                        {
                            // Index 1 places the sync selector right after the first configured
                            // field. In the default configs that field is the category selector
                            // (Pid 100). Once present, the field requires at least one selection.
                            v.InsertFormValidatorItem(1, op => op.Creat("同步添加到", "SyncAddChannelId", Lanravia.Enum.DoNetControl. 多选分类).SetDefaultValue("").SetParam(Lanravia.BLL.ChannelManager.GetSyncAddWebTypeChannelList(webId, webInfoChannelTypeId, "")).SetOnShow("请选择同步添加到的分类", "请选择同步添加到的分类", "请选择同步添加到的分类", null).SetInputValidator(new Lanravia.InputValidator(Lanravia.Enum.FormValidType. 字符串限制, "1", int.MaxValue.ToString(), "请选择同步添加到的分类")));

                        }
                    }
                }

                // The validator is returned even when it has no items, for example for a channel
                // type whose configs are all hidden.
                return v;
            });
        }
        public static List<PermissionsMenu> GetArticlePermissionsMenuList(long webCtID, long webId, string title)
        {
            // Builds menu entries only and returns them. Nothing is saved here.
            List<Lanravia.Models.PermissionsMenu> models = new List<PermissionsMenu>();
            // now and ip are read once, so every entry built in this call shares the same time, IP
            // and subPid minute.
            DateTime now = TimeHelper.Now;
            string ip = IPUrlHelper.GetIP();
            // The targets are sites whose CopyWebInfoId is webId and whose CopyWebType is anything
            // other than 按模版生成网站. If none exist, an empty list is returned.
            IList<WebInfo> webList = WebInfoManager.GetAllList(0, li => li.CopyWebType != CopyWebType. 按模版生成网站 && li.CopyWebInfoId == webId, null, false);
            if (webList != null)
            {
                foreach (var web in webList)
                {
                    long pid = 0;
                    // New entries hang under the site's menu with check key "xinximananger". If
                    // that site has none, ParentId falls back to 0.
                    PermissionsMenu pmenu = PermissionsMenuManager.GetModelbyCheckKey(web.ID, "xinximananger");
                    if (pmenu != null)
                    {
                        pid = pmenu.ID;
                    }
                    // Packs the current time into digits laid out as year, two-digit month, day,
                    // hour and minute, using powers of ten. The L suffix keeps the year product in
                    // long arithmetic.
                    long subPid = now.Year * 100000000L + now.Month * 1000000 + now.Day * 10000 + now.Hour * 100 + now.Minute;
                    List<string> checkList = new List<string>() { "articleaboutlist_" + webCtID.ToString(), "articleaboutedit_" + webCtID.ToString(), "articleaboutadd_" + webCtID.ToString(), "articleaboutdelete_" + webCtID.ToString() };
                    // Loads whichever of the four per-channel-type keys this site already has.
                    // Each of the four blocks below adds an entry only when its key is absent, so
                    // keys that are already stored are not built again.
                    IList<PermissionsMenu> menuList = PermissionsMenuManager.GetAllList(0, m => m.WebInfoId == web.ID && checkList.Contains(m.CheckKey), null, false);
                    if (menuList == null || !menuList.Any(m => m.CheckKey == "articleaboutlist_" + webCtID.ToString()))
                    {
                        // Of the four entries, only the list entry has IsDisplay true. The edit,
                        // add and delete entries are hidden permission entries. LeftId/RightId use
                        // the fixed pairs 190/191 through 196/197.
                        models.Add(new Lanravia.Models.PermissionsMenu()
                        {
                            ParentId = pid,
                            LeftId = 190,
                            RightId = 191,
                            Title = title + "文案管理",
                            IconCode = "",
                            Url = "article_manager/articleaboutlist/" + webCtID.ToString(),
                            CheckKey = "articleaboutlist_" + webCtID.ToString(),
                            IsOpenNew = false,
                            Leveled = 2,
                            PId = subPid,
                            Count = 0,
                            Status = true,
                            IsDisplay = true,
                            IsVerify = true,
                            AddTime = now,
                            AddIp = ip,
                            LastTime = now,
                            LastIp = ip,
                            WebInfoId = web.ID,
                            PermissionsList = ""
                        });
                    }
                    if (menuList == null || !menuList.Any(m => m.CheckKey == "articleaboutedit_" + webCtID.ToString()))
                    {
                        models.Add(new Lanravia.Models.PermissionsMenu()
                        {
                            ParentId = pid,
                            LeftId = 192,
                            RightId = 193,
                            Title = title + "文案编辑",
                            IconCode = "",
                            Url = "article_manager/articleaboutedit/" + webCtID.ToString(),
                            CheckKey = "articleaboutedit_" + webCtID.ToString(),
                            IsOpenNew = false,
                            Leveled = 2,
                            PId = subPid,
                            Count = 0,
                            Status = true,
                            IsDisplay = false,
                            IsVerify = true,
                            AddTime = now,
                            AddIp = ip,
                            LastTime = now,
                            LastIp = ip,
                            WebInfoId = web.ID,
                            PermissionsList = ""
                        }); 
                    }
                    if (menuList == null || !menuList.Any(m => m.CheckKey == "articleaboutadd_" + webCtID.ToString()))
                    {
                        models.Add(new Lanravia.Models.PermissionsMenu()
                        {
                            ParentId = pid,
                            LeftId = 194,
                            RightId = 195,
                            Title = "添加" + title + "文案",
                            IconCode = "",
                            Url = "article_manager/articleaboutadd/" + webCtID.ToString(),
                            CheckKey = "articleaboutadd_" + webCtID.ToString(),
                            IsOpenNew = false,
                            Leveled = 2,
                            PId = subPid,
                            Count = 0,
                            Status = true,
                            IsDisplay = false,
                            IsVerify = true,
                            AddTime = now,
                            AddIp = ip,
                            LastTime = now,
                            LastIp = ip,
                            WebInfoId = web.ID,
                            PermissionsList = ""
                        });
                    }
                    if (menuList == null || !menuList.Any(m => m.CheckKey == "articleaboutdelete_" + webCtID.ToString()))
                    {
                        // The delete entry's Url is the list page, the same as the list entry,
                        // while its CheckKey is the delete key.
                        models.Add(new Lanravia.Models.PermissionsMenu()
                        {
                            ParentId = pid,
                            LeftId = 196,
                            RightId = 197,
                            Title = "删除" + title + "文案",
                            IconCode = "",
                            Url = "article_manager/articleaboutlist/" + webCtID.ToString(),
                            CheckKey = "articleaboutdelete_" + webCtID.ToString(),
                            IsOpenNew = false,
                            Leveled = 2,
                            PId = subPid,
                            Count = 0,
                            Status = true,
                            IsDisplay = false,
                            IsVerify = true,
                            AddTime = now,
                            AddIp = ip,
                            LastTime = now,
                            LastIp = ip,
                            WebInfoId = web.ID,
                            PermissionsList = ""
                        }); 
                    }

                }
            }
            return models;
        }
        #endregion
        #region 初始化配置
        /// <summary>
        /// Default field configs for a new channel type, returned unsaved: nine fields, from the
        /// category selector to the HTML content. Pid values run from 100 to 1300 with gaps, so a
        /// later config with, for example, Pid 300 sorts between title and seoTitle in the dynamic
        /// form.
        /// </summary>
        public static List<ArticleAboutConfig> GetArticleConfigList(long webCtID)
        {
            // The time and IP are captured once, so all nine records share the same AddTime and
            // AddIp.
            DateTime now = TimeHelper.Now;
            string ip = IPUrlHelper.GetIP();
            return new List<ArticleAboutConfig> {
                new ArticleAboutConfig(){
WebInfoChannelTypeId=webCtID,
Name="channelId",
Title="所属分类",
DoNetControl=(  Lanravia.Enum.DoNetControl. 多选分类),
Pid=100,
Param="Lanravia.BLL.ArticleManager.GetChannelChosenDisable({webId},{WebInfoChannelTypeId})",
OnShow="请选择所属分类",
IsDisabled=false,
IsRequired=true,
FormValidType=(  Lanravia.Enum.FormValidType. 字符串限制),
MinLength="1",
MaxLength="9223372036854775807",
LengthError="请选择所属分类",
ValidList=(  Lanravia.Enum.RegexEnum. 无),
ValidError="",
AddTime=now,
AddIp=ip
}

,new ArticleAboutConfig(){
WebInfoChannelTypeId=webCtID,
Name="title",
Title="标题",
DoNetControl=(  Lanravia.Enum.DoNetControl. 纯文本框),
Pid=200,
Param="",
OnShow="请输入标题",
IsDisabled=false,
IsRequired=true,
FormValidType=(  Lanravia.Enum.FormValidType. 字符串限制),
MinLength="1",
MaxLength="50",
LengthError="标题请输入50字符以内",
ValidList=(  Lanravia.Enum.RegexEnum. 无),
ValidError="",
AddTime=now,
AddIp=ip
}

,new ArticleAboutConfig(){
WebInfoChannelTypeId=webCtID,
Name="seoTitle",
Title="SEO标题",
DoNetControl=(  Lanravia.Enum.DoNetControl. 纯文本框),
Pid=400,
Param="",
OnShow="请输入SEO标题,不填写则使用栏目标题+网站标题",
IsDisabled=false,
IsRequired=false,
FormValidType=(  Lanravia.Enum.FormValidType. 字符串限制),
MinLength="0",
MaxLength="500",
LengthError="SEO标题请输入500个以内的字符",
ValidList=(  Lanravia.Enum.RegexEnum. 无),
ValidError="",
AddTime=now,
AddIp=ip
}

,new ArticleAboutConfig(){
WebInfoChannelTypeId=webCtID,
Name="seoKeywords",
Title="SEO关键词",
DoNetControl=(  Lanravia.Enum.DoNetControl. 多行文本框),
Pid=500,
Param="",
OnShow="请输入SEO关键词",
IsDisabled=false,
IsRequired=false,
FormValidType=(  Lanravia.Enum.FormValidType. 字符串限制),
MinLength="0",
MaxLength="2000",
LengthError="SEO关键词请输入2000个以内的字符",
ValidList=(  Lanravia.Enum.RegexEnum. 无),
ValidError="",
AddTime=now,
AddIp=ip
}

,new ArticleAboutConfig(){
WebInfoChannelTypeId=webCtID,
Name="seoDescription",
Title="SEO描述",
DoNetControl=(  Lanravia.Enum.DoNetControl. 多行文本框),
Pid=600,
Param="",
OnShow="请输入SEO描述",
IsDisabled=false,
IsRequired=false,
FormValidType=(  Lanravia.Enum.FormValidType. 字符串限制),
MinLength="0",
MaxLength="9223372036854775807",
LengthError="SEO描述请输入9223372036854775807个以内的字符",
ValidList=(  Lanravia.Enum.RegexEnum. 无),
ValidError="",
AddTime=now,
AddIp=ip
}

,new ArticleAboutConfig(){
WebInfoChannelTypeId=webCtID,
Name="isShow",
Title="状态",
DoNetControl=(  Lanravia.Enum.DoNetControl. 单选框),
Pid=900,
Param="",
OnShow="显示|锁定",
IsDisabled=false,
IsRequired=false,
FormValidType=(  Lanravia.Enum.FormValidType. 字符串限制),
MinLength="0",
MaxLength="200",
LengthError="请选择状态，禁用的信息不会显示",
ValidList=(  Lanravia.Enum.RegexEnum. 无),
ValidError="",
AddTime=now,
AddIp=ip
}

,new ArticleAboutConfig(){
WebInfoChannelTypeId=webCtID,
Name="sortTime",
Title="排序时间",
DoNetControl=(  Lanravia.Enum.DoNetControl. 纯日期),
Pid=1000,
Param="",
OnShow="请输入排序时间，排序时间用来对多篇文章进行排序，时间靠后者先显示",
IsDisabled=false,
IsRequired=true,
FormValidType=(  Lanravia.Enum.FormValidType. 字符串限制),
MinLength="1",
MaxLength="9223372036854775807",
LengthError="请输入排序时间",
ValidList=(  Lanravia.Enum.RegexEnum. 无),
ValidError="",
AddTime=now,
AddIp=ip
}

,new ArticleAboutConfig(){
WebInfoChannelTypeId=webCtID,
Name="image",
Title="缩略图",
DoNetControl=(  Lanravia.Enum.DoNetControl. 多图片),
Pid=1100,
Param="{\"Width\":400,\"Height\":400,\"Scale\":true}",
OnShow="请上传缩略图",
IsDisabled=false,
IsRequired=false,
FormValidType=(  Lanravia.Enum.FormValidType. 字符串限制),
MinLength="0",
MaxLength="200",
LengthError="缩略图地址不能超过200字符",
ValidList=(  Lanravia.Enum.RegexEnum. 无),
ValidError="",
AddTime=now,
AddIp=ip
}

,new ArticleAboutConfig(){
WebInfoChannelTypeId=webCtID,
Name="comment",
Title="内容",
DoNetControl=(  Lanravia.Enum.DoNetControl. HTML编辑器),
Pid=1300,
Param="",
OnShow="请输入内容",
IsDisabled=false,
IsRequired=false,
FormValidType=(  Lanravia.Enum.FormValidType. 字符串限制),
MinLength="0",
MaxLength="9223372036854775807",
LengthError="内容请输入9223372036854775807字符以内",
ValidList=(  Lanravia.Enum.RegexEnum. 无),
ValidError="",
AddTime=now,
AddIp=ip
}

            };
        }
        #endregion
    }
}
