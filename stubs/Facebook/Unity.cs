// Stand-in for the Facebook.Unity namespace, which the scripts name in a using and call nothing of;
// a namespace exists in a library only through a type.
namespace Facebook.Unity
{
    internal static class Namespace
    {
    }
}
