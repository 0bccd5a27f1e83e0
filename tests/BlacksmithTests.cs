using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The Blacksmith chamber (issue 12): entered from the Map's city popup as p1 (axe schematic learned, sword not;
// 2 slots, blacksmith level 1; 5 ore, 50 gems, 1200 coins).
[Collection("Host")]
public class BlacksmithTests
{
	readonly ITestOutputHelper log;
	public BlacksmithTests(ITestOutputHelper log) { this.log = log; }

	static string Enter()
	{
		InventoryTests.Enter("fm_City");
		return HostPlay.Do("tap Blacksmith", "wait 5", "tap bt_go", "sec 2", "screen");
	}

	[Fact]
	public void Debug()
	{
		log.WriteLine(Enter());
		foreach (string c in (System.Environment.GetEnvironmentVariable("CH1CMDS") ?? "").Split(';'))
			log.WriteLine("> " + c + "\n" + HostPlay.Do(c));
	}
}
