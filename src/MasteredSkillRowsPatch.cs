/*
 * After the skills dialog builds its rows, a postfix pairs each row with the skill at the same
 * index in GetSkillList and tints mastered rows platinum. Text colours go through a
 * SkillRowPalette component added to a row the first time it is styled; it records the row's TMP
 * colours before any tint so that later calls can put them back. Bar colours are set or reset on
 * GuiBar children by name. Row i is taken to show skill i.
 */
using System.Collections.Generic;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SkillMastery
{
    [HarmonyPatch(typeof(SkillsDialog), nameof(SkillsDialog.Setup))]
    internal static class MasteredSkillRowsPatch
    {
        private static readonly Color PlatinumText = new Color32(220, 230, 240, 255);
        private static readonly Color PlatinumBar = new Color32(190, 202, 216, 255);

        /// <summary>
        /// Priority.Last makes this run after other postfixes on Setup, so its colours are applied
        /// after theirs; ___m_elements is Harmony's injection of the dialog's private m_elements
        /// list.
        /// </summary>
        [HarmonyPostfix]
        [HarmonyPriority(Priority.Last)]
        private static void ApplyPlatinumStyle(Player player, List<GameObject> ___m_elements)
        {
            if (player == null || ___m_elements == null)
                return;

            var skills = player.GetSkills().GetSkillList();
            // Only the shorter list is walked. For example, 10 skills and 8 rows style rows 0 to 7
            // and never index past either list.
            var count = System.Math.Min(skills.Count, ___m_elements.Count);
            for (var i = 0; i < count; i++)
            {
                var row = ___m_elements[i];
                if (row == null)
                    continue;

                StyleRow(row, SkillMasteryPlugin.IsMastered(skills[i]));
            }
        }

        private static void StyleRow(GameObject row, bool mastered)
        {
            var palette = row.GetComponent<SkillRowPalette>();
            // Capture runs only when the component is first added, so it records the stock
            // colours. Capturing again on an already tinted row would save platinum as the
            // original.
            if (palette == null)
            {
                palette = row.AddComponent<SkillRowPalette>();
                palette.Capture(row.transform);
            }

            palette.Apply(mastered, PlatinumText);

            // Any of these bar children that is missing, or has no GuiBar, is skipped inside
            // SetBarColor.
            SetBarColor(row.transform, "levelbar_total", mastered);
            SetBarColor(row.transform, "levelbar", mastered);
            SetBarColor(row.transform, "currentlevel", mastered);
        }

        private static void SetBarColor(Transform row, string childName, bool mastered)
        {
            var child = Utils.FindChild(row, childName);
            if (child == null)
                return;

            var bar = child.GetComponent<GuiBar>();
            if (bar == null)
                return;

            // Rows that are not mastered call ResetColor rather than being left alone, so a row
            // tinted on an earlier Setup loses the tint.
            if (mastered)
                bar.SetColor(PlatinumBar);
            else
                bar.ResetColor();
        }
    }

    // Caches the original TMP colours captured when the row is first styled and
    // re-applies them so the stock palette returns when a skill is no longer mastered.
    public sealed class SkillRowPalette : MonoBehaviour
    {
        /// <summary>
        /// Each is null when its child or TMP_Text is not found, and Apply then leaves that text
        /// untouched.
        /// </summary>
        private TMP_Text _nameText;
        private TMP_Text _levelText;
        private TMP_Text _bonusText;
        private Color _nameColor;
        private Color _levelColor;
        private Color _bonusColor;
        /// <summary>
        /// Until Capture runs, the saved colours are the default Color (all zero, fully
        /// transparent), so Apply must not write them.
        /// </summary>
        private bool _captured;

        internal void Capture(Transform row)
        {
            _nameText = FindText(row, "name");
            _levelText = FindText(row, "leveltext");
            _bonusText = FindText(row, "bonustext");

            if (_nameText != null) _nameColor = _nameText.color;
            if (_levelText != null) _levelColor = _levelText.color;
            if (_bonusText != null) _bonusColor = _bonusText.color;

            _captured = true;
        }

        /// <summary>
        /// If mastered is true, every found text takes the platinum colour. If it is false, each
        /// text takes the colour saved for it by Capture.
        /// </summary>
        internal void Apply(bool mastered, Color platinum)
        {
            if (!_captured)
                return;

            if (_nameText != null)
                _nameText.color = mastered ? platinum : _nameColor;

            if (_levelText != null)
                _levelText.color = mastered ? platinum : _levelColor;

            if (_bonusText != null)
                _bonusText.color = mastered ? platinum : _bonusColor;
        }

        private static TMP_Text FindText(Transform row, string childName)
        {
            var child = Utils.FindChild(row, childName);
            // Null if either the named child or its TMP_Text component is absent.
            return child == null ? null : child.GetComponent<TMP_Text>();
        }
    }
}
