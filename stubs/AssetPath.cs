// Stand-in for the AssetPath asset: the field attribute that marks a string as an asset's path, and
// the conversion from "Assets/.../Resources/a/b.wav" to the Resources path "a/b".
using System;

public static class AssetPath
{
    [AttributeUsage(AttributeTargets.Field)]
    public class Attribute : System.Attribute
    {
        public Attribute(Type type) { }
    }

    public static string ConvertToResourcesPath(string path)
    {
        if (string.IsNullOrEmpty(path)) return "";
        int at = path.LastIndexOf("Resources/", StringComparison.Ordinal);
        string rest = at < 0 ? path : path.Substring(at + "Resources/".Length);
        int dot = rest.LastIndexOf('.');
        return dot < 0 ? rest : rest.Substring(0, dot);
    }
}
