using System.Reflection;

namespace ZenreVex.Properties
{
    /// <summary>
    /// A string resource of the resource class T looked up by its name; the name itself when T has none.
    /// </summary>
    public static class PropertiesHelper<T>
    {
        public static string GetValue(string name) =>
            typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as string ?? name;
    }
}
