// 以下命名空间只被 using 引用，没有成员；C# 需要至少一个类型才能让命名空间存在

namespace Lanravia.Member
{
    /// <summary>
    /// Internal and memberless, so code outside the assembly cannot use it; the same class name
    /// repeats without conflict because each copy sits in its own namespace.
    /// </summary>
    internal static class NamespacePlaceholder { }
}

namespace Lanravia.Utility
{
    internal static class NamespacePlaceholder { }
}

namespace Lanravia.BLL.Ext
{
    internal static class NamespacePlaceholder { }
}

namespace Lanravia.Web.BLL.Ext
{
    internal static class NamespacePlaceholder { }
}

namespace Lanravia.Attibute
{
    internal static class NamespacePlaceholder { }
}
