/*
 * Reacts to a WebInfoChannelType notification by setting up its article-about fields and menu
 * entries. When IsSetArticleAbout is set, it inserts the config rows and permission menu rows
 * generated for that channel type, then clears the permissions menu cache. Otherwise it does
 * nothing.
 */
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Models;

namespace Lanravia.Subscription
{
    /// <summary>
    /// 文案信息订阅者
    /// </summary>
    public class WebInfoChannelTypeSubscriber : ISubscriber<WebInfoChannelType>
    {

        /// <summary>
        ///  键
        /// </summary>
        /// <returns></returns>
        public override string GetKey()
        {
            return "插入文案信息参数";
        }

        /// <summary>
        /// 接收操作
        /// </summary>
        /// <param name="subject"></param>
        public override void Accept(WebInfoChannelType subject)
        {
            if (subject.IsSetArticleAbout)
            {
                ArticleAboutConfigServices.InsertList(ArticleAboutConfigManager.GetArticleConfigList(subject.ID));
                PermissionsMenuServices.Insert(ArticleAboutConfigManager.GetArticlePermissionsMenuList(subject.ID, subject.TargetWebInfoId, subject.Name));
                PermissionsMenuManager.RemoveCache();
            }
        }
    }
}
