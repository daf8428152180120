/*
 * Drives the SkillMastery plug-in through the stub game. xUnit makes a fresh instance for each
 * test. Its constructor captures console output and adds the plug-in so that Awake runs, and
 * Dispose destroys it so that OnDestroy runs before the console is restored.
 */
using System;
using System.IO;
using System.Linq;
using HarmonyLib;
using SkillMastery;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Harmony's patches are process-wide, so all tests stay in this one class and run one at a time.
public sealed class SkillMasteryPluginTests : IDisposable
{
    /// <summary>
    /// Static because Harmony calls the static OtherPostfix; nothing resets it between tests.
    /// </summary>
    private static bool _otherPostfixRan;
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _log = new StringWriter();
    private readonly SkillMasteryPlugin _plugin;
    private readonly Player _player = new Player();

    public SkillMasteryPluginTests()
    {
        // Must come before the plug-in is created, since the stub logger writes the Awake message
        // straight to Console.
        Console.SetOut(_log);
        _plugin = new GameObject("BepInEx_Manager").AddComponent<SkillMasteryPlugin>();
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(_plugin);
        Console.SetOut(_console);
    }

    [Fact]
    public void AwakeLogsAndPatchesBothMethods()
    {
        Assert.Contains("Skill Mastery 1.1.0 loaded.", _log.ToString());
        Assert.Contains(SkillMasteryPlugin.PluginGuid, Harmony.GetPatchInfo(AccessTools.Method(typeof(Skills), "LowerAllSkills")).Owners);
        Assert.Contains(SkillMasteryPlugin.PluginGuid, Harmony.GetPatchInfo(AccessTools.Method(typeof(SkillsDialog), "Setup")).Owners);
    }

    [Fact]
    public void DeathKeepsSkillsAtOneHundredOrMore()
    {
        var skills = AddSkills(100f, 120f, 99.9f);

        _player.GetSkills().LowerAllSkills(0.5f);

        // Levels of 100 and 120 keep both level and accumulator; 99.9 loses half (99.9 × 0.5 =
        // 49.95, leaving 49.95) and its accumulator drops to 0, as the stub method does.
        Assert.Equal(new[] { 100f, 0.5f, 120f, 0.5f, 49.95f, 0f }, skills.SelectMany(s => new[] { s.m_level, s.m_accumulator }));
    }

    [Fact]
    public void SkillsScreenMarksMasteredRowsAndRestoresStockColours()
    {
        var skills = AddSkills(100f, 50f);
        var dialog = new SkillsDialog();
        dialog.Setup(_player);
        // Row 1 holds level 50, so its colours are the unmarked baseline.
        var stock = Colors(dialog.m_elements[1]);
        Color text = new Color32(220, 230, 240, 255);
        Color bar = new Color32(190, 202, 216, 255);

        Assert.Equal(new[] { text, text, text, bar, bar, bar }, Colors(dialog.m_elements[0]));
        Assert.DoesNotContain(text, stock);
        Assert.DoesNotContain(bar, stock);

        // The second Setup reuses the same rows, because the stub only adds missing ones, so
        // falling below 100 must restore the stock colours.
        skills[0].m_level = 99f;
        dialog.Setup(_player);

        Assert.Equal(stock, Colors(dialog.m_elements[0]));
    }

    [Fact]
    public void UnloadRemovesOnlyTheOwnPatches()
    {
        var other = new Harmony("other.addon");
        other.Patch(AccessTools.Method(typeof(Skills), "LowerAllSkills"), postfix: new HarmonyMethod(typeof(SkillMasteryPluginTests), nameof(OtherPostfix)));
        var skills = AddSkills(100f);

        // After the plug-in's OnDestroy, level 100 falls to 50, so its patch is gone while the
        // other owner's postfix still runs.
        UnityEngine.Object.Destroy(_plugin);
        _player.GetSkills().LowerAllSkills(0.5f);
        // Removes the extra patch so that later tests see only the plug-in's own.
        other.UnpatchAll(other.Id);

        Assert.True(_otherPostfixRan);
        Assert.Equal(50f, skills[0].m_level);
    }

    private static void OtherPostfix()
    {
        _otherPostfixRan = true;
    }

    private Skills.Skill[] AddSkills(params float[] levels)
    {
        var skills = levels.Select(level => new Skills.Skill { m_level = level, m_accumulator = 0.5f }).ToArray();
        _player.GetSkills().GetSkillList().AddRange(skills);
        return skills;
    }

    private static Color[] Colors(GameObject row)
    {
        return new[] { "name", "leveltext", "bonustext", "levelbar_total", "levelbar", "currentlevel" }
            .Select(child => Utils.FindChild(row.transform, child).GetComponent<Graphic>().color)
            .ToArray();
    }
}
