using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Lanravia.Attibute;
using Lanravia.Enum;
using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// Manages per-site ChannelLink field configs: the admin grid, the editor form, CRUD, and the
    /// per-site input form built from these rows.
    /// </summary>
    public class ChannelLinkConfigManager
    {
        public static string Command
        {
            get
            {
                // This value prefixes cache keys, menu permission names (Edit/Add/Delete/Copy) and
                // action routes. Changing it affects all of these, including what RemoveCache
                // clears.
                return "ChannelLinkConfig";//网站常规参数设置参数配置
            }
        }
        public static UIContextBase.FlexiGrid GetGrid()
        {
            var webinfoList = GetWebInfoList();
            var dlist = UI.GetDoNetControlList();
            // The site column looks up WebInfoID in the site dictionary and passes "默认网站目录" as the
            // fallback text. The control column looks up the control list the same way.
            UIContextBase.FlexiGrid grid = UIContextBase.SimpleGrid("Article_ApiManager", Command + "List").SetUsePager(true)
                .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<ChannelLinkConfig>(delegate (ChannelLinkConfig m) { return m.ID; }), false, "left", 50))
                 .AddGridColumn(new GridColumn("网站目录", "WebInfoID", GridServiceFun.Creat<ChannelLinkConfig>(delegate (ChannelLinkConfig m) { return webinfoList.GetStringValue(m.WebInfoID.ToString() ?? "", "默认网站目录"); }), false, "left", 100))
                .AddGridColumn(new GridColumn("标题", "Title", GridServiceFun.Creat<ChannelLinkConfig>(delegate (ChannelLinkConfig m) { return m.Title; }), false, "left", 100))
                .AddGridColumn(new GridColumn("名称", "Name", GridServiceFun.Creat<ChannelLinkConfig>(delegate (ChannelLinkConfig m) { return m.Name; }), false, "left", 100))
                .AddGridColumn(new GridColumn("必填", "IsRequired", GridServiceFun.Creat<ChannelLinkConfig>(delegate (ChannelLinkConfig m) { return m.IsRequired ? "必填" : ""; }), false, "left", 50))
                .AddGridColumn(new GridColumn("默认提示", "OnShow", GridServiceFun.Creat<ChannelLinkConfig>(delegate (ChannelLinkConfig m) { return m.OnShow; }), false, "left", 200))
                .AddGridColumn(new GridColumn("最小值", "MinLength", GridServiceFun.Creat<ChannelLinkConfig>(delegate (ChannelLinkConfig m) { return m.MinLength; }), false, "left", 50))
                .AddGridColumn(new GridColumn("最大值", "MaxLength", GridServiceFun.Creat<ChannelLinkConfig>(delegate (ChannelLinkConfig m) { return m.MaxLength; }), false, "left", 50))
                .AddGridColumn(new GridColumn("排序", "Pid", GridServiceFun.Creat<ChannelLinkConfig>(delegate (ChannelLinkConfig m) { return m.Pid; }), false, "left", 60))
                .AddGridColumn(new GridColumn("显示", "IsDisplay", GridServiceFun.Creat<ChannelLinkConfig>(delegate (ChannelLinkConfig m) { return m.IsDisplay ? "显示" : "隐藏"; }), false, "left", 60))
                .AddGridColumn(new GridColumn("控件", "DoNetControl", GridServiceFun.Creat<ChannelLinkConfig>(delegate (ChannelLinkConfig m) { return dlist.GetStringValue(m.DoNetControl.ToString(), ""); }), false, "left", 100))
                ;

            // Buttons appear only for a signed-in admin with a user model. Each button is gated by
            // its own menu permission.
            var adminIdentity = AuthorizeIHelper.GetPrincipal<Models.PermissionsAdmin>();
            if (adminIdentity != null && adminIdentity.UserModel != null)
            {
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Edit").success)
                {
                    grid.AddGridColumnButton(new GridColumnButton("Article_Manager", GridColumnButtonType.参数, "修改", "Edit_ID", GridServiceFun.Creat<ChannelLinkConfig>(delegate (ChannelLinkConfig m) { return m.ID; }), "edit", Command + "Edit?id={id}", "", false, "center", 60));
                }
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Add").success)
                {
                    grid.AddGridButton(new GridButton("Article_Manager", GridButtonType.有参数, "Add", "添加", Command + "Add", "add", " "));
                    // The Copy button requires both the Add permission and the debug flag in web
                    // config.
                    if (WebConfigManager.GetConfigByCache().isDeBug)
                    {
                        grid.AddGridButton(new GridButton("Article_ApiManager", GridButtonType.参数, "Post", "复制", Command + "Copy", "post", " "));
                    }

                }
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Delete").success)
                {
                    grid.AddGridButton(new GridButton("Article_ApiManager", GridButtonType.参数, "Delete", "删除", Command + "Delete", "delete", " "));
                }
            }
            grid.AddGridSearch(new GridSearch(DoNetControl.输入框, false, "Title", "参数标题", "")).AddGridSearch(new GridSearch(DoNetControl.输入框, true, "Name", "参数名", ""));

            return grid;
        }
        /// <summary>
        /// Editor form for config rows. Update applies changes through this validator's item list,
        /// so a field not listed here cannot be changed by Update.
        /// </summary>
        public static UIContextBase.FormValidator GetFormValidator(string groupName = "1")
        {
            return UIContextBase.SimpleFormValidator("基本信息", "ChannelLinkConfigGetFormValidator").SetGroup(groupName).AddFormValidatorItem(op =>
                {
                    op.Creat("标题", "Title", DoNetControl.输入框).SetDefaultValue("").SetOnShow("请输入标题", "请输入标题", "标题不能留空").SetInputValidator(new InputValidator(FormValidType.字符长度, "1", "100", "标题请输入1-100字符"));
                })
                .AddFormValidatorItem(op =>
                {
                    // Field names come from GetColumnList, so only public ChannelLink properties
                    // outside its exclusion list can be picked.
                    op.Creat("字段名", "Name", DoNetControl.下拉).SetDefaultValue("").SetOnShow("请选择字段名", "请选择字段名", "请选择字段名").SetParam(GetColumnList()).SetInputValidator(new InputValidator(FormValidType.字符长度, "1", int.MaxValue.ToString() ?? "", "请选择字段名"));
                })
                 .AddFormValidatorItem(op =>
                 {
                     op.Creat("控件", "DoNetControl", DoNetControl.下拉).SetDefaultValue("").SetParam(UI.GetDoNetControlList()).SetOnShow("请选择控件", "请选择控件", "请选择控件").SetInputValidator(new InputValidator(FormValidType.字符长度, "1", int.MaxValue.ToString() ?? "", "请选择控件"));
                 })
                .AddFormValidatorItem(op =>
                {
                    // Pid is the ascending sort key that GetCacheList uses, so it fixes the field
                    // order in the generated input form.
                    op.Creat("排序", "Pid", DoNetControl.输入框).SetDefaultValue("").SetOnShow("请输入排序", "请输入排序", "排序不能留空").SetInputValidator(new InputValidator(FormValidType.数量值, "0", long.MaxValue.ToString() ?? "", "排序请输入[0-" + long.MaxValue.ToString() + "]之间的数字"));
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("参数", "Param", DoNetControl.输入框).SetDefaultValue("").SetOnShow("请输入参数", "请输入参数", "", null).SetInputValidator(new InputValidator(FormValidType.字符长度, "0", "200", "参数请输入200字符以内"));
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("默认值", "DefaultValue", DoNetControl.输入框).SetDefaultValue("").SetOnShow("请输入默认值", "请输入默认值", "", null);
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("默认提示", "OnShow", DoNetControl.输入框).SetDefaultValue("").SetOnShow("请输入默认提示", "请输入默认提示", "", null).SetInputValidator(new InputValidator(FormValidType.字符长度, "0", "500", "默认提示请输入500字符以内"));
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("是否显示", "IsDisplay", DoNetControl.开关选择).SetDefaultValue("").SetOnShow("显示|隐藏", "请选择是否显示", "");
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("禁止操作", "IsDisabled", DoNetControl.开关选择).SetDefaultValue("").SetOnShow("禁止操作|允许操作", "请选择是否禁止操作", "");
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("必填项", "IsRequired", DoNetControl.开关选择).SetDefaultValue("").SetOnShow("必填项|可选项", "请选择是否必填项", "");
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("限制类型", "FormValidType", DoNetControl.下拉).SetDefaultValue("").SetParam(UI.GetFormValidTypeList()).SetOnShow("请选择限制类型", "请选择限制类型", "请选择限制类型").SetInputValidator(new InputValidator(FormValidType.字符长度, "1", int.MaxValue.ToString() ?? "", "请选择限制类型"));
                })
                .AddFormValidatorItem(op =>
                {
                    // MinLength and MaxLength are stored as text and passed as-is to
                    // InputValidator in GetCreatFormValidator.
                    op.Creat("最小值", "MinLength", DoNetControl.输入框).SetDefaultValue("").SetOnShow("请输入最小值", "请输入最小值", "").SetInputValidator(new InputValidator(FormValidType.字符长度, "0", "100", "最小值请选择100字符以内"));
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("最大值", "MaxLength", DoNetControl.输入框).SetDefaultValue("").SetOnShow("请输入最大值", "请输入最大值", "").SetInputValidator(new InputValidator(FormValidType.字符长度, "0", "100", "最大值请选择100字符以内"));
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("校验错误提示", "LengthError", DoNetControl.输入框).SetDefaultValue("").SetOnShow("请输入校验错误提示", "请输入校验错误提示", "", null).SetInputValidator(new InputValidator(FormValidType.字符长度, "0", "500", "校验错误提示请输入500字符以内"));
                })
                .AddFormValidatorItem(op =>
                {
                    // When anything other than 不验证 is picked, Insert and Update also require
                    // ValidError.
                    op.Creat("正则验证", "ValidList", DoNetControl.下拉).SetDefaultValue("").SetParam(UI.GetValidTypeList()).SetOnShow("请选择正则验证", "请选择正则验证", "", null).SetInputValidator(new InputValidator(FormValidType.字符长度, "0", int.MaxValue.ToString() ?? "", "请选择正则验证"));
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("正则错误提示", "ValidError", DoNetControl.输入框).SetDefaultValue("").SetOnShow("请输入正则错误提示", "请输入正则错误提示", "", null).SetInputValidator(new InputValidator(FormValidType.字符长度, "0", "500", "正则错误提示请输入500字符以内"));
                })

                ;
        }
        public static Dictionary<string, string> GetWebInfoList()
        {
            return WebInfoManager.GetWebInfoList();
        }
        /// <summary>
        /// Cached under a key starting with Command + "_", so RemoveCache drops it too. Names are
        /// compared case-insensitively against the exclusions. SyncAddChannelId is excluded because
        /// GetCreatFormValidator adds that field itself on insert.
        /// </summary>
        public static Dictionary<string, string> GetColumnList()
        {
            return CacheHelper.GetOrSet(Command + "_GetColumnList_", delegate ()
            {
                var excludedNames = (new string[] { "ID", "WebInfoID", "Channel", "SyncAddChannelId" }).Select(x => x.ToLower());
                var d = new Dictionary<string, string>();
                // A reflection failure is swallowed. Whatever was collected, possibly an empty
                // dictionary, is returned and cached.
                try
                {
                    var list = typeof(Models.ChannelLink).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                    if (list != null)
                    {
                        foreach (var p in list)
                        {
                            if (!excludedNames.Contains(p.Name.ToLower()))
                            {
                                d[p.Name] = p.Name;
                            }
                        }

                    }
                }
                catch
                {

                }
                return d;
            });
        }
        /// <summary>
        /// Clears every key with this prefix: single rows, per-site lists, the column list and the
        /// built forms for all sites.
        /// </summary>
        public static void RemoveCache()
        {
            CacheHelper.RemoveStart(Command + "_");
        }

        /// <summary>
        /// 添加
        /// </summary>
        public static ResultModel Insert(Lanravia.ChannelLinkConfig model, long webId)
        {
            // Checks run in order: null model, form rules, regex message, site existence,
            // duplicate name. Only then is the row inserted.
            ResultModel r = new ResultModel(Command, 0);
            if (model == null)
            {
                r.Set(false, 10000, "获取信息失败！");
                return r;
            }
            // Check returns its own result, which replaces r.
            r = GetFormValidator("1").Check(model);
            if (!r.success)
            {
                return r;
            }
            r.Set(Command);
            if (model.ValidList != RegexEnum.不验证 && string.IsNullOrWhiteSpace(model.ValidError))
            {
                r.Set(false, 10002, "请输入正则错误提示!");
                return r;
            }
            var wm = WebInfoManager.GetModelbyCacheId(webId);
            if (wm == null)
            {
                r.Set(false, 10001, "当前目录不存在，请刷新后再试！");
                return r;
            }
            // The name must be unique within model.WebInfoID. Any existing row with that name
            // blocks the insert.
            var sameName = GetModelbyName(model.WebInfoID, model.Name);
            if (sameName != null && sameName.Any())
            {
                r.Set(false, 10003, "该目录已存在该字段信息!");
                return r;
            }
            model.AddTime = TimeHelper.Now;
            model.AddIp = IPUrlHelper.GetIP();
            // The DAL returns the new ID, and a value of 0 or less is treated as failure. The
            // cache is cleared only after a successful insert.
            model.ID = DAL.ChannelLinkConfigServices.Insert(model);
            if (model.ID > 0)
            {
                RemoveCache();
                r.Set(true, 10004, "操作成功！", model);
            }
            else
            {
                r.Set(false, 10005, "操作失败！");
            }
            return r;
        }
        /// <summary>
        /// 修改
        /// </summary>
        public static ResultModel Update(Lanravia.ChannelLinkConfig model, long webId)
        {
            ResultModel r = new ResultModel(Command);
            if (model == null)
            {
                r.Set(false, 20000, "获取信息失败！");
                return r;
            }
            r = GetFormValidator("1").Check(model);
            if (!r.success)
            {
                return r;
            }
            r.Set(Command);
            if (model.ValidList != RegexEnum.不验证 && string.IsNullOrWhiteSpace(model.ValidError))
            {
                r.Set(false, 20001, "请输入正则错误提示!");

                return r;
            }
            var wm = WebInfoManager.GetModelbyCacheId(webId);
            if (wm == null)
            {
                r.Set(false, 20002, "当前目录不存在，请刷新后再试！");
                return r;
            }
            var sameName = GetModelbyName(model.WebInfoID, model.Name);
            // The row itself is excluded from the duplicate check. GetModelbyName returns up to 2
            // rows ordered by ID, so with the row itself plus one other holder of the name, the
            // other is still found.
            if (sameName != null && sameName.Any(m => m.ID != model.ID))
            {
                r.Set(false, 20003, "该目录已存在该字段信息!");
                return r;
            }
            var oldModel = GetModelbyId(model.ID);
            if (oldModel == null || oldModel.WebInfoID != webId)
            {
                r.Set(false, 20004, "未找到该信息！");
                return r;
            }
            // Edited values are applied to the freshly loaded row, and that row is what gets
            // saved.
            UI.SetChangeValue(oldModel, model, GetFormValidator("1").GetFormValidatorItemArray());

            if (DAL.ChannelLinkConfigServices.Update(oldModel))
            {
                RemoveCache();
                r.Set(true, 20005, "操作成功！", oldModel);
            }
            else
            {
                r.Set(false, 20006, "操作失败！");
            }
            return r;
        }
        /// <summary>
        /// 根据ID获取Model
        /// </summary>
        public static ChannelLinkConfig GetModelbyId(long ID)
        {
            return DAL.ChannelLinkConfigServices.GetModelbyId(ID);
        }
        public static IList<ChannelLinkConfig> GetModelbyName(long webInfoId, string name)
        {
            // Fetches at most 2 rows ordered by ID. This is enough for Update's self-excluding
            // duplicate check.
            return GetAllList(2, li => li.WebInfoID == webInfoId && li.Name == name, m => m.ID);
        }
        #region GetModelbyCacheId
        /// <summary>
        /// 根据ID获取Model
        /// </summary>
        public static ChannelLinkConfig GetModelbyCacheId(long id)
        {
            ChannelLinkConfig model = (ChannelLinkConfig)CacheHelper.Get(Command + "_" + id.ToString());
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
        /// <summary>
        /// A missing row and a row belonging to another site both give 3000.
        /// </summary>
        public static ResultModel DeletebyId(long id, long webId)
        {
            ResultModel r = new ResultModel(Command);
            var model = GetModelbyId(id);
            if (model == null || model.WebInfoID != webId)
            {
                r.Set(false, 3000, "该条信息不存在！");
                return r;
            }
            if (DAL.ChannelLinkConfigServices.DeletebyId(id))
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

        #region DeleteList
        /// <summary>
        /// 删除
        /// </summary>
        public static ResultModel DeleteList(IList<long> idlist, long webId)
        {
            ResultModel r = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                r.Set(false, 4000, "请选择要删除的信息！");
                return r;
            }
            // The webId filter drops ids from other sites without error. If none remain, the
            // result is the same 4000 as an empty selection.
            System.Linq.Expressions.Expression<Func<ChannelLinkConfig, bool>> linqWhere = li => idlist.Contains(li.ID) && li.WebInfoID == webId;
            var configs = GetAllList(0, linqWhere);
            if (configs == null || configs.Count == 0)
            {
                r.Set(false, 4000, "请选择要删除的信息！");
                return r;
            }
            // Only the ids actually found are passed to the DAL, not the caller's list. Duplicate
            // ids therefore collapse to one row.
            var ids = new List<long>();
            foreach (var m in configs)
            {
                ids.Add(m.ID);
            }
            if (DAL.ChannelLinkConfigServices.DeleteList(ids))
            {
                RemoveCache();
                r.Set(true, 3004, "操作成功！");
            }
            else
            {
                r.Set(false, 3005, "操作失败！");
            }
            return r;
        }
        #endregion
        #region CopyList
        /// <summary>
        /// 复制
        /// </summary>
        public static ResultModel CopyList(IList<long> idlist)
        {
            ResultModel r = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                r.Set(false, 5000, "请选择要复制的信息！");
                return r;
            }
            System.Linq.Expressions.Expression<Func<ChannelLinkConfig, bool>> linqWhere = li => idlist.Contains(li.ID);
            var configs = GetAllList(0, linqWhere);
            if (configs == null || configs.Count == 0)
            {
                r.Set(false, 5002, "请选择要复制的信息！");
                return r;
            }
            var copies = new List<ChannelLinkConfig>();
            foreach (var m in configs)
            {
                copies.Add(m.CopyToModel(new Lanravia.ChannelLinkConfig()));
            }
            // All copies go through a single InsertList call, and the cache is cleared only when
            // it succeeds.
            if (DAL.ChannelLinkConfigServices.InsertList(copies))
            {
                RemoveCache();
                r.Set(true, 5003, "操作成功！");
            }
            else
            {
                r.Set(false, 5004, "操作失败！");
            }
            return r;
        }

        #endregion
        /// <summary>
        /// 获取列表信息
        /// </summary>
        public static IList<ChannelLinkConfig> GetAllList(int pageSize, int pageIndex, out long doCount,
            System.Linq.Expressions.Expression<Func<ChannelLinkConfig, Object>> linqOrder = null, bool isDesc = false,
    System.Linq.Expressions.Expression<Func<ChannelLinkConfig, bool>> linqWhere = null)
        {
            return MySystemData.MySystemDataServiceBase<ChannelLinkConfig>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }
        /// <summary>
        /// 获取列表信息
        /// </summary>
        public static IList<ChannelLinkConfig> GetAllList(int pageSize, int pageIndex, out long doCount,
            Dictionary<Expression<Func<ChannelLinkConfig, object>>, bool> linqOrder,
            System.Linq.Expressions.Expression<Func<ChannelLinkConfig, bool>> linqWhere = null)
        {
            return MySystemData.MySystemDataServiceBase<ChannelLinkConfig>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }
        /// <summary>
        /// 获取列表信息
        /// </summary>
        public static IList<ChannelLinkConfig> GetAllList(int count = 0, System.Linq.Expressions.Expression<Func<ChannelLinkConfig, bool>> linqWhere = null,
             System.Linq.Expressions.Expression<Func<ChannelLinkConfig, Object>> linqOrder = null, bool isDesc = false)
        {
            return MySystemData.MySystemDataServiceBase<ChannelLinkConfig>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 获取列表信息
        /// </summary>
        public static IList<ChannelLinkConfig> GetAllList(int count, System.Linq.Expressions.Expression<Func<ChannelLinkConfig, bool>> linqWhere, Dictionary<Expression<Func<ChannelLinkConfig, object>>, bool> linqOrder)
        {
            return MySystemData.MySystemDataServiceBase<ChannelLinkConfig>.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 获取缓存列表
        /// </summary>
        public static IList<ChannelLinkConfig> GetCacheList(long webId)
        {
            return CacheHelper.GetOrSet(Command + "_GetCacheList_" + webId, delegate ()
            {
                // The filter starts from an always-true expression, and the site and display
                // conditions are ANDed onto it.
                System.Linq.Expressions.Expression<Func<ChannelLinkConfig, bool>> linqWhere = MyExtensions.True<ChannelLinkConfig>();
                linqWhere = MyExtensions.And(linqWhere, m => m.WebInfoID == webId && m.IsDisplay);

                return GetAllList(0, linqWhere, m => m.Pid) ?? new List<ChannelLinkConfig>();
            });
        }

        public static long GetCount(System.Linq.Expressions.Expression<Func<ChannelLinkConfig, bool>> linqWhere = null)
        {
            return MySystemData.MySystemDataServiceBase<ChannelLinkConfig>.GetCount(linqWhere);
        }

        /// <summary>
        /// Cached per isInsert, webId and groupName, and the same key names the validator. It is
        /// rebuilt only after RemoveCache, which every successful config change triggers.
        /// </summary>
        public static UIContextBase.FormValidator GetCreatFormValidator(bool isInsert, long webId, string groupName)
        {
            return CacheHelper.GetOrSet(Command + "_GetCacheGetFormValidator_" + isInsert + "_" + webId + "_" + groupName, () =>
              {
                  UIContextBase.FormValidator f = UIContextBase.SimpleFormValidator("基本信息", Command + "_GetCacheGetFormValidator_" + isInsert + "_" + webId + "_" + groupName).SetGroup(groupName);
                  var list = GetCacheList(webId);
                  if (list != null)
                  {
                      foreach (var li in list)
                      {
                          // The foreach variable is fresh on each iteration, so each deferred
                          // callback sees its own row.
                          f.AddFormValidatorItem(op =>
                          {
                              // A blank OnShow becomes "<Title>是必填项"; for example, Title "作者"
                              // gives "作者是必填项". The empty-field error is set only when IsRequired.
                              var onshow = string.IsNullOrWhiteSpace(li.OnShow) ? li.Title + "是必填项" : li.OnShow;
                              // "{webId}" in Param is replaced with the site id; for example,
                              // "a{webId}" with webId 5 gives "a5". A null Param becomes "".
                              op.Creat(li.Title, li.Name, li.DoNetControl).SetParam((li.Param ?? "").Replace("{webId}", webId.ToString() ?? ""))
                              .SetDefaultValue(li.DefaultValue).SetDisable(li.IsDisabled).SetDisplay(li.IsDisplay)
                              .SetOnShow(onshow, onshow, li.IsRequired ? onshow : "", null)
                              .SetInputValidator(new InputValidator(li.FormValidType, li.MinLength ?? "", li.MaxLength ?? "", string.IsNullOrWhiteSpace(li.LengthError) ? li.OnShow : li.LengthError));
                              // A regex check is added only when a type other than 不验证 is chosen.
                              // The value must match one of the listed types.
                              if (li.ValidList != RegexEnum.不验证)
                              {
                                  op.SetRegexValidator(new RegexValidator(new[] { li.ValidList }, li.ValidError, RegexValidatorCompareType.必须符合所列类型中的一类, RegexValidatorParam.无));
                              }
                          });

                      }
                      // On insert, when GetAllListbyCacheSyncAddId returns any sites for webId, a
                      // required 同步添加到 dropdown is inserted at position 1, ahead of the remaining
                      // Pid-ordered fields.
                      if (isInsert)
                      {
                          var wl = WebInfoManager.GetAllListbyCacheSyncAddId(0, webId);
                          if (wl != null && wl.Any())
                          {
                              f.InsertFormValidatorItem(1, op =>
                              {
                                  op.Creat("同步添加到", "SyncAddChannelId", DoNetControl.下拉).SetDefaultValue("").SetParam(BLL.ChannelManager.GetSyncAddChannelList(webId, "", true)).SetOnShow("请选择同步添加到的分类", "请选择同步添加到的分类", "请选择同步添加到的分类").SetInputValidator(new InputValidator(FormValidType.字符长度, "1", int.MaxValue.ToString() ?? "", "请选择同步添加到的分类"));
                              });
                          }
                      }
                  }
                  return f;
              });
        }
    }
}
