/*
 * Helpers for the scripted test class: setting a terminal's credits, pushing typed text through
 * the terminal's own submit handler and reading the resulting node's text, plus result fields and
 * settings read from the environment.
 */
using System;
using System.Text;
using ChromeCompany.Sheets;
using DunGen;
using DunGen.Graph;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;

namespace ChromeCompany
{
    /// <summary>
    /// Runs one scripted scenario per launch. Driven by the environment
    ///   $CHROMECOMPANY_ROLE
    ///   $CHROMECOMPANY_SCRIPT
    /// </summary>
    internal partial class AutoTest : MonoBehaviour
    {
        /// <summary>
        /// Returns the same terminal so a credit change can be written inline.
        /// </summary>
        static Terminal WithCredits(Terminal t, int credits) { t.groupCredits = credits; return t; }
        static string Submit(Terminal terminal, string text)
        {
            // The in-use flag is forced on for the submit and restored afterwards, so the
            // terminal's prior state survives the call.
            bool was = terminal.terminalInUse;
            terminal.terminalInUse = true;
            terminal.textAdded = 0;
            terminal.screenText.text = terminal.currentText + text;
            // Records the appended text's length, e.g. "buy" gives 3, matching what was placed
            // after currentText.
            terminal.textAdded = text.Length;
            terminal.OnSubmit();
            terminal.terminalInUse = was;
            return terminal.currentNode != null ? terminal.currentNode.displayText : "(no node)";
        }
        readonly StringBuilder results = new StringBuilder();
        string worstAt = "";

        /// <summary>
        /// An unset variable becomes an empty string rather than null.
        /// </summary>
        static readonly string Role = Environment.GetEnvironmentVariable("CHROMECOMPANY_ROLE") ?? "";
        static readonly string Script = Environment.GetEnvironmentVariable("CHROMECOMPANY_SCRIPT") ?? "";
    }
}
