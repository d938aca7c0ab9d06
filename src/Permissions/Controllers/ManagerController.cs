using System.Web.Mvc;
using Lanravia.BLL;
using Lanravia.Models;

namespace Lanravia.Controllers
{
    /// <summary>
    /// 后台登录
    /// </summary>
    public class ManagerController : Controller
    {
        /// <summary>
        /// 登录页
        /// </summary>
        [HttpGet]
        public ActionResult Login(string backUrl = "")
        {
            ViewBag.BackUrl = backUrl;
            return View("~/Views/Manager/Login.cshtml");
        }

        /// <summary>
        /// 登录:校验用户名密码
        /// </summary>
        [HttpPost, ActionName("Login")]
        public ActionResult LoginPost(string userName, string password, string backUrl = "")
        {
            ResultModel result = PermissionsAdminManager.Login(userName, password);
            if (!result.success)
            {
                ViewBag.BackUrl = backUrl;
                ViewBag.Message = result.showMessage;
                return View("~/Views/Manager/Login.cshtml");
            }
            if (!string.IsNullOrWhiteSpace(backUrl) && Url.IsLocalUrl(backUrl))
            {
                return Redirect(backUrl);
            }
            return Redirect("/" + WebInfoManager.GetModelbyCacheId(GetSiteRootId())?.SysPath + "Article_Manager/ChannelList");
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        public ActionResult Logout()
        {
            PermissionsAdminManager.LoginOut();
            return Redirect(AdminHelper.GetLoginUrl(GetSiteRootId()));
        }

        private long GetSiteRootId()
        {
            return SetHelper.GetLong(RouteData.Values["siteRootID"]?.ToString(), 0);
        }
    }
}
