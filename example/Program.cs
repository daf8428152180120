// Does the host's part: loads the plug-in as BepInEx does, opens the skills screen and lets the
// player die once, with one skill for each level given on the command line.
using System;
using System.Globalization;
using SkillMastery;
using UnityEngine;

var plugin = new GameObject("BepInEx_Manager").AddComponent<SkillMasteryPlugin>();

var player = new Player();
var skills = player.GetSkills().GetSkillList();
foreach (var arg in args)
    skills.Add(new Skills.Skill { m_level = float.Parse(arg, CultureInfo.InvariantCulture), m_accumulator = 0.5f });

var dialog = new SkillsDialog();
dialog.Setup(player);
for (var i = 0; i < skills.Count; i++)
{
    var bar = Utils.FindChild(dialog.m_elements[i].transform, "levelbar").GetComponent<GuiBar>();
    Console.WriteLine($"{dialog.m_elements[i].name} (level {skills[i].m_level}): levelbar {bar.color}");
}

player.GetSkills().LowerAllSkills(0.05f);
Console.WriteLine("After death:");
foreach (var skill in skills)
    Console.WriteLine($"level {skill.m_level}, accumulator {skill.m_accumulator}");

UnityEngine.Object.Destroy(plugin);
