/*
 * Loads initial records from App_Data/seed.json into tables that are still empty, so running it
 * again adds no duplicate rows. Sites, configs, templates and channel fields are inserted first.
 * The related caches are then cleared, so the channel-type step reads the site and templates just
 * inserted. Channel types are seeded only when a site exists and none are present; each gets field
 * rows expanded from named field sets. GetFields turns compact JSON arrays into field
 * configuration objects through a JObject.
 */
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.MySystemData;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Lanravia
{
    /// <summary>
    /// 初始数据(App_Data/seed.json)：站点、网站配置、模板、栏目字段、栏目类型及其信息字段。各表为空时才载入
    /// </summary>
    public static class SeedData
    {
        /// <summary>
        /// 建表后调用
        /// </summary>
        public static void Load()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "seed.json");
            // Without the seed file nothing is inserted and no caches are cleared.
            if (!File.Exists(path))
            {
                return;
            }
            var seed = JObject.Parse(File.ReadAllText(path));
            if (MySystemDataServiceBase<WebInfo>.GetCount() == 0)
            {
                // Each table is checked on its own, so a partly seeded database receives only the
                // sections it lacks.
                WebInfoServices.Insert(seed["webInfo"].ToObject<WebInfo>());
            }
            if (MySystemDataServiceBase<WebConfig>.GetCount() == 0)
            {
                WebConfigServices.Insert(seed["webConfig"].ToObject<WebConfig>());
            }
            if (MySystemDataServiceBase<VisitAnalyticsConfig>.GetCount() == 0)
            {
                VisitAnalyticsConfigServices.Insert(seed["visitAnalyticsConfig"].ToObject<VisitAnalyticsConfig>());
            }
            if (MySystemDataServiceBase<RazorCshtml>.GetCount() == 0)
            {
                // Each template entry is a two-item array holding the name, then the title.
                RazorCshtmlServices.InsertList(seed["razorCshtml"].Select(r => new RazorCshtml() { Name = (string)r[0], Title = (string)r[1] }).ToList());
            }
            if (MySystemDataServiceBase<ChannelConfig>.GetCount() == 0)
            {
                // Channel-level fields are stored under channel type id 0.
                ChannelConfigServices.InsertList(GetFields<ChannelConfig>(seed["channelFields"], 0));
            }
            // The reads below go through these caches, so clearing them here ensures that rows
            // inserted above are seen.
            WebInfoManager.RemoveCache();
            WebConfigManager.RemoveCache();
            CacheHelper.RemoveStart("RazorCshtml_");
            CacheHelper.RemoveStart(ChannelConfigManager.Command + "_");
            // All seeded channel types are attached to the first site in the cached list.
            var web = WebInfoManager.GetAllListbyCache().FirstOrDefault();
            if (web != null && MySystemDataServiceBase<WebInfoChannelType>.GetCount() == 0)
            {
                var razorList = RazorCshtmlManager.GetAllDictionaryTo().Values;
                // Pid sets the sort order and grows by 100 per type, so the first three types get
                // 100, 200 and 300.
                long pid = 0;
                foreach (var item in seed["channelTypes"])
                {
                    var model = new WebInfoChannelType()
                    {
                        Name = (string)item["Name"],
                        TargetWebInfoId = web.ID,
                        ControllerName = "Web",
                        ActionName = (string)item["ActionName"],
                        IsSetArticleAbout = (bool?)item["IsSetArticleAbout"] ?? false,
                        IsArticleUseOrder = (bool?)item["IsArticleUseOrder"] ?? false,
                        RazorCshtmlId = razorList.FirstOrDefault(m => m.Name == (string)item["Razor"])?.ID ?? 0,
                        ChildRazorCshtmlId = razorList.FirstOrDefault(m => m.Name == (string)item["ChildRazor"])?.ID ?? 0,
                        Pid = pid += 100
                    };
                    // An absent or null ID gives 0, and the table's next auto-increment value is
                    // used.
                    long id = (long?)item["ID"] ?? 0;
                    if (id > 0)
                    {
                        // 指定编号(如Excel导入服务的10086)：把自增起点设为该编号
                        MySystemDataServiceBase.WriteContext.ExecuteSqlCommand("alter table " + WebInfoChannelTypeServices.TableName() + " auto_increment=" + id);
                    }
                    // Insert stores the new id in model.ID, and fields are added only when that id
                    // is positive.
                    if (WebInfoChannelTypeManager.Insert(model) > 0)
                    {
                        // Fields lists field-set names; the rows of each named set in fieldSets
                        // are concatenated in that order.
                        var fields = item["Fields"].SelectMany(set => seed["fieldSets"][(string)set]);
                        WebInfoChannelTypeListServices.InsertList(GetFields<WebInfoChannelTypeList>(new JArray(fields), model.ID));
                    }
                }
                // Clears cached field lists so they are reloaded with the rows just inserted.
                CacheHelper.RemoveStart("WebInfoChannelTypeList_");
            }
        }

        /// <summary>
        /// 字段行 [字段名, 标题, 控件, 是否必填, 最大长度, 参数, 提示] 转为字段配置
        /// </summary>
        private static List<T> GetFields<T>(JToken rows, long webInfoChannelTypeId)
        {
            // The IP is read once and stamped on every row.
            string ip = IPUrlHelper.GetIP();
            return rows.Select((r, i) =>
            {
                string title = (string)r[1];
                bool isRequired = (int)r[3] == 1;
                long max = (long)r[4];
                // Controls whose name contains 下拉, 单选 or 分类 count as selections, and their default
                // prompt starts with 请选择 instead of 请输入.
                bool isSelect = ((string)r[2]).Contains("下拉") || ((string)r[2]).Contains("单选") || ((string)r[2]).Contains("分类");
                // A seventh item overrides the generated prompt; without one, title 标题 on a text
                // control gives 请输入标题.
                string onShow = r.Count() > 6 ? (string)r[6] : (isSelect ? "请选择" : "请输入") + title;
                // Building a JObject and calling ToObject lets one row shape fill either field
                // type by property name. Pid follows row order (100, 200, …). Required fields get
                // MinLength "1". A max of 0 means no length limit: a required selection gets
                // int.MaxValue under numeric validation, and any other field gets long.MaxValue.
                return new JObject()
                {
                    ["WebInfoChannelTypeId"] = webInfoChannelTypeId,
                    ["Pid"] = (i + 1) * 100,
                    ["Name"] = r[0],
                    ["Title"] = title,
                    ["DoNetControl"] = r[2],
                    ["Param"] = r.Count() > 5 ? r[5] : "",
                    ["OnShow"] = onShow,
                    ["IsRequired"] = isRequired,
                    ["FormValidType"] = (isSelect && isRequired ? FormValidType.数值类型 : FormValidType.字符串限制).ToString(),
                    ["MinLength"] = isRequired ? "1" : "0",
                    ["MaxLength"] = (max > 0 ? max : isSelect && isRequired ? int.MaxValue : long.MaxValue).ToString(),
                    ["LengthError"] = max > 0 ? title + "请输入" + max + "个以内的字符" : onShow,
                    ["ValidList"] = RegexEnum.无.ToString(),
                    ["AddIp"] = ip
                }.ToObject<T>();
            }).ToList();
        }
    }
}
