// Stand-in for the Facebook SDK: the namespace StageMaster imports (it calls nothing in it).
namespace Facebook
{
    public static class FB { }
}
