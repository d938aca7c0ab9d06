/*
 * Declares how a module registers its permission log types with their display names.
 */
namespace Lanravia
{
    /// <summary>
    /// 权限日志类型注册接口(键:日志类型,值:名称)
    /// </summary>
    public interface IPermissionsLogType
    {
        MyDictionary<string, string> RegistTo();
    }
}
