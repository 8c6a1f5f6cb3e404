// Namespaces the code imports but takes nothing from; each needs a member to exist.

namespace Ingame
{
    internal class NamespacePlaceholder
    {
    }
}

namespace EdBase
{
    internal class NamespacePlaceholder
    {
    }
}

namespace DWTD4.UI
{
    internal class NamespacePlaceholder
    {
    }
}

namespace DWTD4.Popup
{
    internal class NamespacePlaceholder
    {
    }
}

namespace DWTD4.Analytics
{
    internal class NamespacePlaceholder
    {
    }
}
