/*
 * Declares one shared static flag, Open, that callers read and write directly, with no accessor or
 * locking around it.
 */
using System;
using BepInEx;

using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Unity.AI.Navigation;
using GameNetcodeStuff;
using Object = UnityEngine.Object;
using BepInEx.Configuration;
using BepInEx.Logging;
using ChromeCompany.Sheets;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Netcode;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    // Dev-only lock; closed unless something turns it on.
    internal static class DevLock
    {
        /// <summary>
        /// As a static bool it starts as false and keeps whatever value was last assigned for the
        /// rest of the process.
        /// </summary>
        public static bool Open;
    }
}
