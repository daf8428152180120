// Plain stand-in for the game's own classes that src/ patches and calls.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Skills
{
    private readonly List<Skill> m_skills = new List<Skill>();

    public class Skill
    {
        public float m_level;
        public float m_accumulator;
    }

    public List<Skill> GetSkillList()
    {
        return m_skills;
    }

    // Called on death: each skill loses factor times its level and the progress in its accumulator.
    public void LowerAllSkills(float factor)
    {
        foreach (var skill in m_skills)
        {
            skill.m_level -= skill.m_level * factor;
            skill.m_accumulator = 0f;
        }
    }
}

public class Player
{
    private readonly Skills m_skills = new Skills();

    public Skills GetSkills()
    {
        return m_skills;
    }
}

public class SkillsDialog
{
    public readonly List<GameObject> m_elements = new List<GameObject>();

    public void Setup(Player player)
    {
        var skills = player.GetSkills().GetSkillList();
        for (var i = m_elements.Count; i < skills.Count; i++)
        {
            var row = new GameObject("row " + i);
            foreach (var text in new[] { "name", "leveltext", "bonustext" })
                new GameObject(text).AddComponent<TMP_Text>().transform.SetParent(row.transform);
            foreach (var bar in new[] { "levelbar_total", "levelbar", "currentlevel" })
                new GameObject(bar).AddComponent<GuiBar>().transform.SetParent(row.transform);
            m_elements.Add(row);
        }
    }
}

public class GuiBar : Graphic
{
    private Color m_originalColor;

    private void Awake()
    {
        m_originalColor = color;
    }

    public void SetColor(Color color)
    {
        this.color = color;
    }

    public void ResetColor()
    {
        color = m_originalColor;
    }
}

public static class Utils
{
    public static Transform FindChild(Transform parent, string name)
    {
        for (var i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            var found = child.gameObject.name == name ? child : FindChild(child, name);
            if (found != null)
                return found;
        }
        return null;
    }
}
