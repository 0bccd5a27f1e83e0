// What a fired environment effect does
public enum EnvironmentAction {
	Attribute,
	Activate,
	/// <summary>
	/// Unity stores enum fields by their integer value, so inserting a value before the end shifts
	/// saved data.
	/// </summary>
	PerformSkill,
}
