/*
 * Supplies the UserFavoriteList log type key as a static string.
 */
using Lanravia;

namespace Lanravia.UserFavoriteType
{
    public class UserFavoriteLogType
    {
        public static string UserFavoriteList = "UserFavoriteList";//用户收藏管理
    }
}
