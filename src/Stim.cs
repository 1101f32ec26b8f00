using System;
using System.Reflection;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany;

// One stim-style item in the inventory: a charge count that empties on use, and refills one charge at a time
// until it is full again. Healing items add their heal to health, up to the game's cap. Refreshing items
// (restores "sanity") top psychosis off instead.
internal class Stim
{
    public readonly HealsRow Row;
    private readonly PlayerControllerB player;
    private readonly AudioSource audio;
    private float nextUseAt;
    private float rechargeLeft;
    private bool Sanity => Row.restores == "sanity";
    private bool Full => Sanity ? Psychosis.Value >= ChromeCompany.Sheets.Sanity.Meter.max - 0.5f : player.health >= 100;
    public int Charges { get; private set; }
    public int MaxCharges => Row.charges;
    public bool Owned => Cyberware.Has(Row.id);
    public float RechargeLeft => Charges < Row.charges ? rechargeLeft : 0f;
    // How full the charge in progress is - 0 just started, at 1 it lands - for the bag's little full bar.
    public float RechargeFraction => Charges < Row.charges ? 1f - Mathf.Clamp01(rechargeLeft / Row.rechargeTime) : 1f;
    private float fxStartedAt = -100f;
    private bool fxEndPlayed = true;
    // The charge effect's brightness right now: 0 to 1 over fxTime (with the item's own end sound at 70%),
    // so something equipped can roll its cast up as it fades in and back down as it goes.
    public float FxBlend { get { float t = (Time.unscaledTime - fxStartedAt) / Row.fxTime; return t is < 0 or > 1 ? 0f : Mathf.Pow(Mathf.Sin(Mathf.PI * Mathf.Sqrt(t)), 0.8f); } }

    public Stim(PlayerControllerB player, HealsRow row)
    {
        this.player = player;
        Row = row;
        Charges = Row.charges;
        // A 2D source on the camera, so stim sounds play at the same level whatever the position,
        // on the player's movement mixer group when there is one.
        audio = player.gameplayCamera.gameObject.AddComponent<AudioSource>();
        audio.spatialBlend = 0f;
        audio.playOnAwake = false;
        if (player.movementAudio != null) audio.outputAudioMixerGroup = player.movementAudio.outputAudioMixerGroup;
    }

    // The heal in the game's own health numbers. Never below 1.
    private static int GameHealth(int shown) => Mathf.Max(1, Mathf.RoundToInt(shown * 100f / Cyberware.MaxHealth));

    public void TestRefill() { Charges = Row.charges; nextUseAt = 0f; }

    public bool TryUse()
    {
        // The order of the checks matters. A full meter or a cooldown refuses without touching
        // nextUseAt, but an empty item still starts the cooldown so the empty click can't be
        // spammed.
        if (!Owned || player.isPlayerDead || Time.unscaledTime < nextUseAt || Full) return false;
        nextUseAt = Time.unscaledTime + Row.useCooldown;
        if (Charges <= 0) { Play(Row.sndEmpty, 0.8f); return false; }
        // The recharge timer only starts on the first charge spent from full. Later uses leave it
        // running, so a partly spent item keeps its progress toward the next charge.
        if (Charges == Row.charges) rechargeLeft = Row.rechargeTime;
        Charges--;
        if (Sanity)
        {
            // The heal is a per cent of the meter's max, capped at max. For example, a max of 100
            // with heal 30 adds 30.
            Psychosis.Value = Mathf.Min(ChromeCompany.Sheets.Sanity.Meter.max, Psychosis.Value + ChromeCompany.Sheets.Sanity.Meter.max * Row.heal / 100f);
            Play(Row.sound, 0.9f); Play(Row.sndFxOn, 0.7f);
            fxStartedAt = Time.unscaledTime; fxEndPlayed = false;
            return true;
        }
        // Heal is in shown health. GameHealth scales it to the game's 0-100 range, and the result
        // is capped at 100.
        player.health = Mathf.Min(100, player.health + GameHealth(Row.heal));
        // Healing a player past their critical threshold clears their head - otherwise the health says
        // high and the telltale heavy breathing and limp stay, which is a lie about someone's condition.
        if (player.health >= 20)
        {
            try
            {
                // These members are looked up by name. If one is missing, that step is skipped,
                // and an exception from invoking only logs a warning, so the heal still lands.
                MethodInfo makeInjured = AccessTools.Method(typeof(PlayerControllerB), "MakeCriticallyInjured");
                if (player.criticallyInjured && makeInjured != null) makeInjured.Invoke(player, new object[] { false });
                FieldInfo bleeding = AccessTools.Field(typeof(PlayerControllerB), "bleedingHeavily");
                if (bleeding != null) bleeding.SetValue(player, false);
            }
            catch (Exception e) { Plugin.Log.LogWarning($"Stim: could not clear the injured state: {e.Message}"); }
        }
        // The HUD is refreshed by hand because health was written straight to the field.
        if (HUDManager.Instance != null) HUDManager.Instance.UpdateHealthUI(player.health, false);
        Play(Row.sound, 0.9f);
        Play(Row.sndFxOn, 0.7f);
        fxStartedAt = Time.unscaledTime; fxEndPlayed = false;
        return true;
    }

    public void Tick()
    {
        // The end sound fires once per use, at 70% of fxTime, even while the item is full.
        if (!fxEndPlayed && Time.unscaledTime - fxStartedAt >= Row.fxTime * 0.7f) { fxEndPlayed = true; Play(Row.sndFxOff, 0.6f); }
        if (Charges >= Row.charges) return;
        // Unscaled time is used, so recharge and cooldown run the same whatever the time scale.
        rechargeLeft -= Time.unscaledDeltaTime;
        if (rechargeLeft > 0f) return;
        Charges++;
        // Each finished charge restarts a full rechargeTime. The refill stops once Charges reaches
        // the row's count.
        rechargeLeft = Row.rechargeTime;
        Play(Row.sndReady, 0.7f);
    }

    private void Play(string assetId, float volume)
    {
        var clips = Content.Clips(assetId);
        // An asset with no clips plays nothing. Otherwise one clip is picked at random.
        if (clips.Length > 0) audio.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)], volume);
    }
}
