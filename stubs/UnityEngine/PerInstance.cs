// Stand-in helper (not a Unity API): state a component owns alone. Instantiate copies a
// stand-in's fields; a value held here is made anew for the copy, as Unity gives a clone
// fresh runtime listeners and state.
namespace UnityEngine
{
	internal struct PerInstance<T> where T : class, new()
	{
		T value;
		object owner;
		public T Get(object self)
		{
			if (owner != self) { value = new T(); owner = self; }
			return value;
		}
	}
}
