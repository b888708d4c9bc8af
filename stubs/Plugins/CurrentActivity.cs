// Stand-in for the Plugin.CurrentActivity package, which no registry here serves: only a `using`
// names its namespace, so it holds one empty type.
namespace Plugin.CurrentActivity
{
    public static class CrossCurrentActivity
    {
    }
}
