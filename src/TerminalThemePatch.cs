/*
 * Harmony postfix on the terminal's Start that gives the screen a MenuThemeKeeper and recolours
 * the terminal light from the sheet's terminal colour, recording the outcome in Report; any
 * exception is caught, logged as a warning and stored in Report.
 */
namespace ChromeCompany;

using HarmonyLib;
using ChromeCompany.Sheets;

// After the terminal starts, its screen is kept in the sheet's terminal
// colour (Menu.Terminal), and the terminal light is steered towards that
// colour's hue.
[HarmonyPatch(typeof(Terminal), "Start")]
static class TerminalThemePatch
{
    public static string Report = "not applied";

    static void Postfix(Terminal __instance)
    {
        try
        {
            var theme = Sheets.Menu.Terminal;
            // The lookup keeps a second keeper from being added if one is already there.
            if (__instance.terminalUIScreen != null &&
                __instance.terminalUIScreen.GetComponent<MenuThemeKeeper>() == null)
                __instance.terminalUIScreen.gameObject
                    .AddComponent<MenuThemeKeeper>().Begin(theme);

            if (__instance.terminalLight != null)
            {
                UnityEngine.Color.RGBToHSV(
                    new UnityEngine.Color(theme.r, theme.g, theme.b),
                    out float sheetHue, out _, out _);
                UnityEngine.Color.RGBToHSV(
                    __instance.terminalLight.color,
                    out _, out float srcSat, out float srcVal);
                // Only the hue comes from the sheet; the light keeps its brightness, and its
                // saturation is lifted to at least 0.6, so 0.2 becomes 0.6 while 0.8 stays.
                __instance.terminalLight.color = UnityEngine.Color.HSVToRGB(
                    sheetHue, UnityEngine.Mathf.Max(srcSat, 0.6f), srcVal);
            }

            Report = "terminal screen and glow kept in " + theme.r + ", " + theme.g + ", " + theme.b;
        }
        catch (System.Exception e)
        {
            Report = "failed: " + e.Message;
            Plugin.Log.LogWarning("Terminal theme: " + e);
        }
    }
}
