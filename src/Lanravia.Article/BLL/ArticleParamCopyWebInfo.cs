/*
 * Copies every ArticleParam of the old site into the new site when the copy mode is a full or
 * child copy. Each record is rebuilt with CopyToModel and its Title goes through
 * ConvertToLanguageString with the new site's Language. It is then re-pointed at the new site's
 * ID, and the whole batch is written with one InsertList call.
 */
using Lanravia.BLL;
using Lanravia.BLL.Ext;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.Utility;
using Lanravia.Web.BLL.Ext;
using System.Collections.Generic;

namespace Lanravia
{
    public class ArticleParamCopyWebInfo : ICopyWebInfo
    {
        public override void Copy(WebInfo newWebInfo, WebInfo oldWebInfo)
        {
            if (newWebInfo.CopyWebType == CopyWebType.CopyWeb || newWebInfo.CopyWebType == CopyWebType.CopyChildWeb)
            {
                IList<ArticleParam> articleParamList = ArticleParamManager.GetAllList(0, li => li.WebInfoId == oldWebInfo.ID);
                if (articleParamList != null && articleParamList.Count > 0)
                {
                    List<ArticleParam> newArticleParamList = new List<ArticleParam>();
                    foreach (ArticleParam item in articleParamList)
                    {
                        ArticleParam resultArticleParam = item.CopyToModel(new ArticleParam());
                        resultArticleParam.Title = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticleParam.Title);
                        // Re-pointing WebInfoId is what attaches each copy to the new site;
                        // without it the inserted rows would still carry the old site's ID.
                        resultArticleParam.WebInfoId = newWebInfo.ID;
                        newArticleParamList.Add(resultArticleParam);
                    }
                    ArticleParamServices.InsertList(newArticleParamList);
                }
            }
        }
    }
}
