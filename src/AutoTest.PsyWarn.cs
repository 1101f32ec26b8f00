/*
 * Scripts one round to time the psychosis warning: after landing it notes the worst frame time at
 * baseline, while implants push load past the limit, and while two more tips show.
 */
namespace ChromeCompany;

using System.Collections;
using System.Linq;
using DunGen;
using GameNetcodeStuff;
using UnityEngine;
using Sheets;

partial class AutoTest : MonoBehaviour
{
    IEnumerator PsyWarnOnly(Rig rig, PlayerControllerB player)
    {
        Rig.IgnoreInput = true;
        var terminal = FindObjectOfType<Terminal>();
        var game = StartOfRound.Instance;
        if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
        yield return new WaitForSecondsRealtime(2f);
        game.currentLevel.currentWeather = (LevelWeatherType)(-1);
        FindObjectOfType<StartMatchLever>().StartGame();
        float waited = 0f;
        while (!game.shipHasLanded)
        {
            yield return new WaitForSecondsRealtime(1f);
            // Counts one-second waits, so the run gives up on the 121st.
            if (++waited > 120) { Note("FAIL landing", "never landed"); yield break; }
        }
        game.allowLocalPlayerDeath = false;
        yield return new WaitForSecondsRealtime(8f);
        yield return Worst(3f);
        Note("psywarn.baseline", (worst * 1000f).ToString("0") + " ms worst frame in 3 s");
        terminal.groupCredits = 9000;
        // Heaviest first, so few grants cross the limit; the check runs before each grant, so
        // granting stops once Over is positive, or grants every implant if it never is.
        foreach (var c in Implants.All.OrderByDescending(r => r.load))
        {
            if (Psychosis.Over > 0) break;
            Cyberware.Grant(c.ware);
        }
        Note("psywarn.over", "load " + Psychosis.Load + " / " + Psychosis.Limit + ", over " + Psychosis.Over);
        yield return Worst(2f);
        Note("psywarn.first", (worst * 1000f).ToString("0") + " ms worst frame in the 2 s the warning came up");
        // Repeats the same warning tip so its cost can be compared with the first showing and with
        // a plain tip.
        HUDManager.Instance.DisplayTip(Sanity.Meter.warnTitle, Sanity.Meter.warnBody, true, false, "LC_Tip1");
        yield return Worst(2f);
        Note("psywarn.again", (worst * 1000f).ToString("0") + " ms worst frame with the same tip shown again");
        HUDManager.Instance.DisplayTip("TEST", "A plain warning tip.", true, false, "LC_Tip1");
        yield return Worst(2f);
        Note("psywarn.plain", (worst * 1000f).ToString("0") + " ms worst frame with another warning tip");
    }
}
