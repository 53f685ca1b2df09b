/*
 * Types used while mapping JSON, including per-member metadata.
 */
using System;
using System.Reflection;

namespace LitJson {
	enum Condition {
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
	/// <summary>
	/// Records a reflected member, whether it is a field and its type.
	/// </summary>
	struct PropertyMetadata {
		public MemberInfo Info;
		public bool       IsField;
		public Type       Type;
	}
}
