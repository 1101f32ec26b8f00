/*
 * Groups a surface's kind, base and glow colours, metallic and smoothness values, and four map
 * names held as strings.
 */
using UnityEngine;
namespace ChromeCompany
{
#region Types
    internal struct SurfaceInfo
    {
        public string Kind;
        public Color Colour;
        public Color Glow;
        public float Metallic;
        public float Smoothness;
        public string Albedo, Mask, Normal, GlowMap;
    }
#endregion
}
