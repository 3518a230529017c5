// Stand-in for the TEXDraw asset: a 3D TeX text component that holds its source text (no typesetting).
using UnityEngine;

namespace TexDrawLib
{
    internal static class Namespace { }
}

public class TEXDraw3D : MonoBehaviour
{
    [SerializeField] string text_ = "";
    public string text { get { return text_; } set { text_ = value ?? ""; } }
}
