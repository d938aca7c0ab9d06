/*
 * Rewrites image addresses inside each article tag's Comment HTML through the inherited
 * ChangeHtml. It adds up the per-tag success and error counts and saves the whole tag list back in
 * one UpdateList call.
 */
using Lanravia;
using Lanravia.DAL;
using Lanravia.Models;
using Lanravia.Web;

namespace Lanravia.BLL
{
    /// <summary>
    /// 变更标签中的图片地址
    /// </summary>
    public class ArticleTagUploadFileChange : UploadFileChange
    {
        public override (long success, long error) Change()
        {
            long _success = 0;
            long _errors = 0;
            var ListModel = ArticleTagManager.GetAllList();
            if (ListModel != null && ListModel.Count > 0)
            {
                foreach (var r in ListModel)
                {
                    if (!string.IsNullOrWhiteSpace(r.Comment))
                    {
                        var changed = ChangeHtml(r.Comment, r.ID);
                        r.Comment = changed.html;
                        _success = _success + changed.success;
                        _errors = _errors + changed.error;
                    }
                }
                // Writes back every tag that was loaded, including tags whose Comment was blank
                // and left untouched. The save is skipped when the list is null or empty.
                ArticleTagServices.UpdateList(ListModel);
            }
            return (_success, _errors);
        }
    }
}
