using System;

namespace Things.Models
{
	/// <summary>
	/// The kind of a thing, known by its uid.
	/// </summary>
	[Serializable]
	public struct ThingType
	{
		public string Uid;

		public ThingType(string uid)
		{
			Uid = uid;
		}

		public override string ToString()
		{
			return Uid;
		}
	}
}
