/*
 * Loads through BepInEx and applies every Harmony patch in the assembly under the plugin GUID,
 * then removes them again on destroy. IsMastered (level at least 100) is the one test shared by
 * row styling and the death patch. That patch snapshots mastered skills before LowerAllSkills runs
 * and writes their level and accumulator back after it.
 */
using System.Collections.Generic;
using BepInEx;
using HarmonyLib;

namespace SkillMastery
{
    [BepInPlugin(PluginGuid, PluginName, PluginVersion)]
    public sealed class SkillMasteryPlugin : BaseUnityPlugin
    {
        public const string PluginGuid = "ixrozo.valheim.skillmastery";
        public const string PluginName = "Skill Mastery";
        public const string PluginVersion = "1.1.0";

        private Harmony _harmony;

        private void Awake()
        {
            _harmony = new Harmony(PluginGuid);
            // PatchAll finds both patch classes through their HarmonyPatch attributes.
            _harmony.PatchAll(typeof(SkillMasteryPlugin).Assembly);
            Logger.LogInfo(PluginName + " " + PluginVersion + " loaded.");
        }

        private void OnDestroy()
        {
            // UnpatchSelf removes only the patches registered under this Harmony id.
            if (_harmony != null)
                _harmony.UnpatchSelf();
        }

        /// <summary>
        /// A null skill counts as not mastered. A level of 99.9 gives false and 100 gives true.
        /// </summary>
        internal static bool IsMastered(Skills.Skill skill)
        {
            return skill != null && skill.m_level >= 100f;
        }
    }

    // LowerAllSkills is the vanilla method that lowers every skill on player death.
    // Fully-mastered (level >= 100) skills are captured in a high-priority prefix and
    // restored in a low-priority postfix, so they are preserved on death.
    [HarmonyPatch(typeof(Skills), nameof(Skills.LowerAllSkills))]
    internal static class PreserveMasteredSkillsPatch
    {
        /// <summary>
        /// Keeps a reference to the live skill object, so the restore writes into the same instance
        /// that LowerAllSkills changed.
        /// </summary>
        private sealed class SkillSnapshot
        {
            internal Skills.Skill Skill;
            internal float Level;
            internal float Accumulator;
        }

        /// <summary>
        /// Priority.First captures levels before other prefixes can change them; Harmony hands this
        /// out value to the postfix's __state.
        /// </summary>
        [HarmonyPriority(Priority.First)]
        [HarmonyPrefix]
        private static void CaptureMasteredSkills(Skills __instance, out List<SkillSnapshot> __state)
        {
            // Always a new list, even an empty one, so the postfix loop simply runs zero times
            // when nothing is mastered.
            __state = new List<SkillSnapshot>();

            var list = __instance.GetSkillList();
            for (var i = 0; i < list.Count; i++)
            {
                var skill = list[i];
                if (!SkillMasteryPlugin.IsMastered(skill))
                    continue;

                __state.Add(new SkillSnapshot
                {
                    Skill = skill,
                    Level = skill.m_level,
                    Accumulator = skill.m_accumulator
                });
            }
        }

        /// <summary>
        /// Priority.Last runs the restore after other postfixes, so their reductions to mastered
        /// skills are overwritten too.
        /// </summary>
        [HarmonyPriority(Priority.Last)]
        [HarmonyPostfix]
        private static void RestoreMasteredSkills(List<SkillSnapshot> __state)
        {
            if (__state == null)
                return;

            for (var i = 0; i < __state.Count; i++)
            {
                var snapshot = __state[i];
                if (snapshot.Skill == null)
                    continue;

                snapshot.Skill.m_level = snapshot.Level;
                // The accumulator is restored along with the level. For example, a skill at level
                // 100 with accumulator 3 has both values again after death.
                snapshot.Skill.m_accumulator = snapshot.Accumulator;
            }
        }
    }
}
