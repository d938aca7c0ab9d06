/*
 * Handles back-office login and logout, and the back-office home page. Login failures re-render
 * the form with the message and backUrl, successful logins redirect to backUrl when it is local,
 * otherwise to the site's main page. MainController answers the admin route's default "Login"
 * action with the home page, after the admin filter has checked login and the site.
 */
using System.Linq;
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
            // backUrl is carried into the form so the POST can return the administrator to the
            // page that sent them here.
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
            // IsLocalUrl rejects absolute external addresses, so only same-site targets are
            // followed.
            if (!string.IsNullOrWhiteSpace(backUrl) && Url.IsLocalUrl(backUrl))
            {
                return Redirect(backUrl);
            }
            // Without a usable backUrl the target is "/" + SysPath + "main"; with no matching site
            // this becomes "/main".
            return Redirect("/" + WebInfoManager.GetModelbyCacheId(GetSiteRootId())?.SysPath + "main");
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        public ActionResult Logout()
        {
            PermissionsAdminManager.LoginOut();
            // The site ID comes from the route, so logout lands on the same site's login page.
            return Redirect(AdminHelper.GetLoginUrl(GetSiteRootId()));
        }

        private long GetSiteRootId()
        {
            // This controller does not derive from ManagerDefaultController, so it reads
            // siteRootID from the route itself; missing or unparsable values give 0.
            return SetHelper.GetLong(RouteData.Values["siteRootID"]?.ToString(), 0);
        }
    }

    /// <summary>
    /// 后台首页:/{SysPath}main(后台路由的默认动作为Login),各管理列表页的链接
    /// </summary>
    public class MainController : ManagerDefaultController
    {
        /// <summary>
        /// Named "Login" so the admin route's default action reaches this method; the filter needs
        /// login only (empty key), returns 404 for an unknown site and uses no channel-type key.
        /// </summary>
        [HttpGet, ActionName("Login")]
        [PageAdminValidate("", true, false)]
        public ActionResult Index(long webId)
        {
            // Only channel types whose TargetWebInfoId equals this site are passed to the view.
            ViewBag.ChannelTypes = WebInfoChannelTypeManager.GetAllListbyCache().Where(m => m.TargetWebInfoId == webId).ToList();
            return View("~/Views/Manager/Main.cshtml", new ListModel(WebInfoManager.GetModelbyCacheId(webId), "管理首页"));
        }
    }
}
