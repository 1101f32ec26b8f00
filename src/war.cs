/*
 * Holds a shared static open flag and a surface record bundling kind, colours, metallic and
 * smoothness values, and texture names.
 */
using UnityEngine;

namespace ChromeCompany
{
    internal static class DevLock
    {
        public static bool Open;
    }

    internal struct SurfaceInfo
    {
        public string Kind;
        public Color Colour;
        public Color Glow;
        public float Metallic, Smoothness;
        public string Albedo, Mask, Normal, GlowMap;
    }
}
