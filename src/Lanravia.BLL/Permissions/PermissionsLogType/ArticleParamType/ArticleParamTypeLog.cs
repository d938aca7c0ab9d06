/*
 * Registers the ArticleParamTypeList permission log key with its parameter-type management label,
 * returning a new one-entry dictionary on every RegistTo call.
 */
using Lanravia;

namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 自定义权限日志值;提示，本文档为自动生成
    /// </summary>
    [System.Serializable]
    public class ArticleParamTypeLog : IPermissionsLogType
    {
        public MyDictionary<string,string> RegistTo()
        {
            MyDictionary<string, string> dic = new MyDictionary<string, string>();
            dic.Add(ArticleParamTypeLogType.ArticleParamTypeList, "信息参数类型管理");
            return dic;
        }
    }
}
