/*
 * Checks the JSON mapping of the game's data classes. The first test parses a full unit reply into
 * UnitInfo, reads the nested skills, equipment, persistent actions and stats back through typed
 * properties, then writes the unit out and parses it again to the same text. The second test
 * covers edge branches: unknown enum names, empty tables, date and time-span round trips, and an
 * item reference list with lookup and stacking.
 */
using System;
using Saga.Common;
using Saga.Database.Entities;
using Xunit;

public class DataMappingTests
{
	/// <summary>
	/// Every scalar is quoted, numbers and booleans included, so Parse has to turn strings into
	/// int, float, bool and enum values; the keys are the short wire names the properties are read
	/// from.
	/// </summary>
	const string UnitReply = @"{
		""name"": ""u_knight"", ""uid"": ""u1"", ""cid"": ""c_knight"", ""lvl"": ""3"", ""hp"": ""120.5"",
		""tier"": ""Three"", ""slot"": ""Front"", ""alive"": ""true"",
		""skills"": [ { ""name"": ""s_slash"", ""sid"": ""sk1"", ""cslot"": ""Front"", ""rate"": ""Two"", ""icon"": ""i_slash"",
			""actions"": [ { ""type"": ""Skill"", ""eff"": ""Damage"", ""stat"": ""STR"", ""tgt"": ""Front"", ""rel"": ""Hostile"",
				""dur"": ""Next"", ""turns"": ""2"", ""pw"": { ""val"": ""10"", ""fixed"": ""true"" } } ] } ],
		""eq_items"": [ { ""id"": ""e1"", ""iid"": ""it_sword"", ""slot"": ""First"", ""minLvl"": ""2"",
			""effects"": [ { ""eff"": ""Increase"", ""stat"": ""STR"", ""pw"": { ""val"": ""4"" } } ] } ],
		""actions"": [ { ""ptitle"": ""p_bless"", ""applied"": ""2026-01-02 03:04:05Z"", ""time"": ""01:00:00"" } ],
		""stats"": [ { ""s"": ""HP"", ""v"": ""80"" } ]
	}";

	[Fact]
	public void UnitInfoFromServerReplyParsesAndWritesBack()
	{
		var unit = new UnitInfo();
		Assert.True(unit.Parse(UnitReply));

		Assert.Equal("u_knight", unit.Name);
		Assert.Equal(3, unit.Level);
		Assert.Equal(120.5f, unit.Health);
		Assert.Equal(Tier.Three, unit.Tier);
		// The skill's single action in the reply is reached through mainAction.
		var action = unit.Skills[0].mainAction;
		Assert.Equal(SkillEffects.Damage, action.Effect);
		Assert.Equal(10f, action.Power.fixedValue);
		Assert.True(action.Power.isFixed);
		Assert.Equal(2, action.getDurationInTurns());
		// The small icon is taken from the owning skill's icon field, so importActionDerivedData
		// has to run before getSmallIcon is checked.
		action.importActionDerivedData(unit.Skills[0]);
		Assert.Equal("i_slash", action.getSmallIcon());
		var sword = unit.getEquippedItem(EquippmentSlot.First);
		// ItemID needs an explicit cast to string before it can be compared.
		Assert.Equal("it_sword", (string)sword.ItemID);
		Assert.Equal(4f, sword.Actions[0].Power.fixedValue);
		Assert.Equal("p_bless", unit.Actions[0].PersistentTitleId);
		Assert.Equal(SkillStats.HP, unit.Stats[0].Stat);

		var again = new UnitInfo();
		// Round trip: text written by ToString parses back into a unit that writes identical text,
		// and Clone produces that same text too.
		Assert.True(again.Parse(unit.ToString()));
		Assert.Equal(unit.ToString(), again.ToString());
		Assert.Equal(unit.ToString(), unit.Clone<UnitInfo>().ToString());
	}

	[Fact]
	public void MappingBranchesEnumsTablesDatesAndSafeStrings()
	{
		// an enum name the enum lacks becomes its default; a known one is kept
		var unit = new UnitInfo();
		// Here eq_items is an empty string rather than an array, and EquippedItems still comes out
		// non-null.
		unit.Parse(@"{ ""tier"": ""NoSuchTier"", ""slot"": ""Front"", ""skills"": [], ""eq_items"": """" }");
		Assert.Equal(default(Tier), unit.Tier);
		Assert.Equal(Slots.Front, unit.Slot);
		// an empty nested table parses into an empty table, not null
		Assert.NotNull(unit.Skills);
		Assert.Empty(unit.Skills);
		Assert.NotNull(unit.EquippedItems);

		// DateTime in "u" and TimeSpan come back as they were written
		var pa = new PersistentAction();
		pa.Parse(@"{ ""applied"": ""2026-01-02 03:04:05Z"", ""time"": ""01:30:00"" }");
		Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), pa.AppliedOn);
		Assert.Equal(TimeSpan.FromMinutes(90), pa.RealDuration);
		Assert.Contains("\"applied\":\"2026-01-02 03:04:05Z\"", pa.ToString());
		// The action ends at AppliedOn plus RealDuration: 90 minutes after 03:04:05 is 04:34:05,
		// so 04:00:00 is still running and exactly 04:34:05 already counts as finished.
		Assert.False(pa.isFinished(new DateTime(2026, 1, 2, 4, 0, 0)));
		Assert.True(pa.isFinished(new DateTime(2026, 1, 2, 4, 34, 5)));

		// a SafeString keeps its value and compares equal with the same string
		var refs = new ItemRefList();
		refs.Parse(@"[ { ""id"": ""r1"", ""iid"": ""it_potion"", ""cnt"": ""2"" } ]");
		Assert.Equal("it_potion", (string)refs[0].itemID);
		Assert.True(refs[0].itemID.Equals("it_potion"));
		Assert.Contains("\"iid\":\"it_potion\"", refs.ToString());
		// findById hands back the very object held in the list.
		Assert.Same(refs[0], refs.findById("r1"));
		// AddItem with an id already in the list adds to that entry's count: 2 + 3 = 5.
		refs.AddItem("it_potion", 3);
		Assert.Equal(5, refs[0].itemCount);
	}
}
