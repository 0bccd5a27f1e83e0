/*
 * A JSON-backed table of SkillInfo rows, used for unit skills and perks.
 */
using SimpleJSON;
using System.ComponentModel;


using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;
using Saga.Common;


[TypeConverter(typeof(JSONTableConverter<SkillInfoList, SkillInfo>))]
public class SkillInfoList : DbTable<SkillInfo>
{
}
