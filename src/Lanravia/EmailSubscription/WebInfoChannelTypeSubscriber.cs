/*
 * When a channel type is flagged for article settings, inserts its article config rows (only when
 * it has an ID) and its permission menus.
 */
namespace Lanravia.EmailSubscription
{
	public class WebInfoChannelTypeSubscriber : ISubscriber<WebInfoChannelType>
	{
		public override string GetKey()
		{
			return "插入文案信息参数";
		}

		public override void Accept(WebInfoChannelType subject)
		{
			if (subject.IsSetArticleAbout)
			{
				if (subject.ID > 0)
				{
					DAL.ArticleAboutConfigServices.InsertList(ArticleAboutConfigManager.GetArticleConfigList(subject.ID));
				}
				DAL.PermissionsMenuServices.Insert(ArticleAboutConfigManager.GetArticlePermissionsMenuList(subject.ID, subject.TargetWebInfoId, subject.Name));
				// Clears cached menus so that the inserted entries become visible.
				BLL.PermissionsMenuManager.RemoveCache();
			}
		}
	}
}
