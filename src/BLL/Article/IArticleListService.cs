/*
 * Abstract contract for article list pages: subclasses supply a title, adjust the FlexiGrid form
 * validators and can rewrite the article query expression for a given site.
 */
using System;
using System.Linq.Expressions;
using Lanravia.Models;
using static Lanravia.UIContextBase;

namespace Lanravia.BLL
{
    /// <summary>
    /// 文章 列表服务
    /// </summary>
    public abstract class IArticleListService
    {
        /// <summary>
        /// Defaults to 0 unless a subclass overrides it, just as Command defaults to the runtime
        /// class name.
        /// </summary>
        public virtual long WebChannelTypeId => 0;

        /// <summary>
        /// 允许请求的页面 通常情况,默认类名，为了允许自定义一些扩展方法.
        /// </summary>
        public virtual string Command => GetType().Name;

        public abstract string GetTitle();

        /// <summary>
        /// 列表修正表单验证
        /// </summary>
        public abstract FlexiGrid<Article> UpdateFormValidator(FlexiGrid<Article> rt, long webId);

        /// <summary>
        /// 列表修正查询表达式
        /// </summary>
        public abstract Expression<Func<Article, bool>> UpdateListExpression(long webId, Expression<Func<Article, bool>> exp);
    }
}
