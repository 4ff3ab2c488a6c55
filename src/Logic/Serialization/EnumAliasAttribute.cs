/*
 * Gives an enum member one former name, which EnumAliasConverter reads back as that member.
 */
using System;


namespace Logic.Serialization
{
	[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
	public class EnumAliasAttribute : Attribute
	{
		public EnumAliasAttribute(string alias)
			: base()
		{
			Alias = alias;
		}

		public string Alias { get; set; }
	}
}
