// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): src imports the namespace but calls nothing in it; this one empty type makes the namespace exist for that using directive.
namespace UnityEngine.UI.Extensions
{
    public static class UIExtensionMethods
    {
    }
}
