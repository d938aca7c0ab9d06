/*
 * Pushes a batch of page addresses to a search-engine submission endpoint as newline-separated
 * plain text, then turns the JSON reply into a ResultModel. The endpoint comes from the
 * UrlSubmitApi app setting, or otherwise from a local default whose port can be set through the
 * environment. Updated addresses go to the same endpoint with /urls replaced by /update.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Lanravia.BLL
{
    /// <summary>
    /// 搜索引擎链接推送(普通收录接口：POST 每行一个地址，返回 {"success":N,"remain":M})
    /// </summary>
    public class UrlSubmitConfigManager
    {
        /// <summary>
        /// 推送接口地址，Web.config appSettings "UrlSubmitApi"，否则为网址推送替身(端口取环境变量 URLSUBMIT_PORT，默认8090)
        /// </summary>
        public static string ApiUrl => System.Web.Configuration.WebConfigurationManager.AppSettings["UrlSubmitApi"] ?? "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("URLSUBMIT_PORT") ?? "8090") + "/urls";

        /// <summary>
        /// 推送地址
        /// </summary>
        /// <param name="isUpdate">是否为更新的地址(推送到 update 接口)</param>
        public static ResultModel Push(bool isUpdate, List<string> urlList)
        {
            ResultModel result = new ResultModel("UrlSubmitConfigPush");
            // Codes: 200001 means no addresses, 200002 an exception while sending or parsing, and
            // 200003 a reply that contains an error field.
            if (urlList == null || urlList.Count == 0)
            {
                return result.Set(false, 200001, "没有可推送的地址！");
            }
            // Every "/urls" in the address is replaced, so a path ending in /urls becomes one
            // ending in /update.
            var api = isUpdate ? ApiUrl.Replace("/urls", "/update") : ApiUrl;
            try
            {
                using (var client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "text/plain";
                    // A reply that is not JSON throws and is reported by the catch below with code
                    // 200002.
                    var json = JObject.Parse(client.UploadString(api, string.Join("\n", urlList)));
                    if (json["error"] != null)
                    {
                        return result.Set(false, 200003, "推送失败：" + json["message"], json.ToString());
                    }
                    return result.Set(true, 0, "成功推送" + json.Value<long>("success") + "条，当天剩余可推送" + json.Value<long>("remain") + "条", json.ToString());
                }
            }
            catch (Exception ex)
            {
                return result.Set(false, 200002, "推送失败：" + ex.Message);
            }
        }
    }
}
