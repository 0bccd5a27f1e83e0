// What fires an environment effect of a location
public enum EnvironmentTrigger {
	Touch,
	Block,
	Crit,
	Dodge,
	Proc,
	/// <summary>
	/// Unity stores enum fields by their integer value, so inserting a value before the end shifts
	/// saved data.
	/// </summary>
	Take,
}
