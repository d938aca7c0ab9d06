namespace Lanravia.Models
{
    /// <summary>
    /// 前台会员页面:设置当前站点;登录会员由访问令牌(AuthorizeIHelper.GetPrincipal&lt;UserLoginDevice&gt;)取得,
    /// 栏目是否需要登录由页面(WebModel.SetLogin)判断
    /// </summary>
    public class PageMemberUserValidateAttribute : PageValidateAttribute
    {
    }
}
