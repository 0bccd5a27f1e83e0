using System;

// Properties of a battle location that environment effects turn on and off (parsed by name from the location's XML)
[Flags]
public enum LocationAttributes {
	None = 0,
}
