/*
 * Registers the UserFavoriteList log-type key with its Chinese display label, and builds a new
 * dictionary on every RegistTo call.
 */
using System;

namespace Lanravia.UserFavoriteType
{
    [Serializable]
    public class UserFavoriteLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> Dic = new MyDictionary<string, string>();
            Dic.Add(UserFavoriteLogType.UserFavoriteList, "用户收藏管理");

            return Dic;
        }
    }
}
