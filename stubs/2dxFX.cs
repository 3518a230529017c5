// Stand-in for the 2DxFX asset's grey-scale sprite effect: an empty component (nothing is drawn here).
using UnityEngine;

public class _2dxFX_GrayScale : MonoBehaviour { }
