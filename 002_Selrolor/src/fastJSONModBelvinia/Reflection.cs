using System;

namespace fastJSONModBelvinia
{
	/// <summary>The delegates through which fastJSON reads and writes a member of an object (myPropInfo, Getters).</summary>
	internal sealed class Reflection
	{
		/// <summary>Writes value into target's member; returns target (a boxed struct comes back changed).</summary>
		public delegate object GenericSetter(object target, object value);

		/// <summary>Reads the member of obj.</summary>
		public delegate object GenericGetter(object obj);
	}
}
