// Stand-in for the Facebook SDK: the namespace StageMaster imports and a sign-in that is never signed in.
namespace Facebook
{
    public static class FB
    {
        public static bool IsLoggedIn { get { return false; } }
    }
}
