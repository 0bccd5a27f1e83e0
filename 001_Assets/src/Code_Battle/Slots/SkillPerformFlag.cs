/*
 * Bit flags for how a skill's performance turned out, combinable together.
 */
using System;

[Flags]
public enum SkillPerformFlag
{
    None = 0,
    Default = 1,
    Crit = 2,
    Blocked = 4,
    Evaded = 8,
    Resisted = 16,
    Proc = 32,
    Effect = 64,
    Conditional = 128,
    Reflected = 256,
}
