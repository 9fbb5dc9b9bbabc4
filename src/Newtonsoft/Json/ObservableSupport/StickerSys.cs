using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Utilities;
using Newtonsoft.Json.ObservableSupport;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Schema;
using Newtonsoft.Json.Serialization;

public enum StickerType
	{
		Action, Dialogue, Choice, If, End, Start, Variable, None
	}

#region VariableParser!

public enum VarKind
{	
	Independent,
	Dependent,
	None,
	Null
}

/// <summary>
/// The evaluator reads Float and Int as numbers. None marks an unknown variable: it evaluates to 0
/// and its braces stay in substituted text.
/// </summary>
public enum VarType
{
	Float,
	Int,
	String,
	Boolean,
	None
}

/// <summary>
/// A coarser split than VarType, with Float and Int merged into Number.
/// </summary>
public enum VariableType
{
	Number,
	String,
	Boolean,
	None
}

#endregion
public delegate void ValueChangedMethod(ListBox aListBox);

#region Utility
public delegate void ReachTargetCallback();

#endregion


#region Serialization
namespace Newtonsoft.Json.ObservableSupport
{
	public delegate void AddingNewEventHandler(object sender, AddingNewEventArgs e);

	public interface INotifyCollectionChanged
	{
		// Events
		event NotifyCollectionChangedEventHandler CollectionChanged;
	}

	public interface INotifyPropertyChanging
	{

		// Events
		event PropertyChangingEventHandler PropertyChanging;
	}

	/// <summary>
	/// Values are fixed explicitly so reordering members keeps the stored numbers.
	/// </summary>
	public enum NotifyCollectionChangedAction
	{
		Add = 0,
		Remove = 1,
		Replace = 2,
		Move = 3,
		Reset = 4,
	}

	public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
	public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}

namespace Newtonsoft.Json.Serialization
{
		public interface IContractResolver
	{

		// Methods
		JsonContract ResolveContract(Type type);
	}
	internal interface IMetadataTypeAttribute
	{
		// Properties
		Type MetadataClassType { get; }
	}

	public delegate object ObjectConstructor<T>(params object[] args);
	public interface IValueProvider
	{

		// Methods
		object GetValue(object target);
		void SetValue(object target, object value);
	
	}
}

namespace Newtonsoft.Json
{

	public interface IJsonLineInfo
	{

		// Methods
		bool HasLineInfo();

		// Properties
		int LineNumber { get; }
		int LinePosition { get; }
	}

	/// <summary>
	/// Flags: IgnoreAndPopulate (3) is Ignore | Populate.
	/// </summary>
	[Flags]
	public enum DefaultValueHandling
	{
		Include = 0,
		Ignore = 1,
		Populate = 2,
		IgnoreAndPopulate = 3
	}

	public enum Formatting
	{
		None,
		Indented
	}

	public enum ConstructorHandling
	{
		Default,
		AllowNonPublicDefaultConstructor
	}

	public enum MemberSerialization
	{
		OptOut,
		OptIn,
	}

	public enum MissingMemberHandling
	{
		Ignore,
		Error
	}

	public enum ObjectCreationHandling
	{
		Auto,
		Reuse,
		Replace
	}

	/// <summary>
	/// Flags: All (3) is Objects | Arrays.
	/// </summary>
	[Flags]
	public enum PreserveReferencesHandling
	{
		None = 0,
		Objects = 1,
		Arrays = 2,
		All = 3
	}

	public enum ReferenceLoopHandling
	{
		Error,
		Ignore,
		Serialize
	}

	public enum Required
	{
		Default,
		AllowNull,
		Always
	}

	/// <summary>
	/// All (3) covers only Objects | Arrays. Auto (4) is a separate bit.
	/// </summary>
	[Flags]
	public enum TypeNameHandling
	{
		None = 0,
		Objects = 1,
		Arrays = 2,
		Auto = 4,
		All = 3
	}

	public enum NullValueHandling
	{
		Include = 0,
		Ignore = 1
	}
}

namespace Newtonsoft.Json.Converters
{
	public enum JsonDateTimeSerializationMode
	{
		Local,
		Utc,
		Unspecified,
		RoundtripKind
	}

	internal interface IXmlDeclaration : IXmlNode
	{

		// Properties
		string Version { get; }
		string Encoding { get; set; }
		string Standalone { get; set; }
	}

	internal interface IXmlElement : IXmlNode
	{

		// Methods
		void SetAttributeNode(IXmlNode attribute);
		string GetPrefixOfNamespace(string namespaceURI);
	}
}

namespace Newtonsoft.Json.Utilities
{

	public delegate object D1();

	internal delegate T Creator<T>();

	internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);

	internal interface IWrappedCollection : IList, IEnumerable, ICollection
	{

		// Properties
		object UnderlyingCollection { get; }
	}

	internal interface IWrappedDictionary : IDictionary, IEnumerable, ICollection
	{

		// Properties
		object UnderlyingDictionary { get; }
	}

	internal interface IWrappedList : IList, IEnumerable, ICollection
	{

		// Properties
		object UnderlyingList { get; }
	}

}

namespace Newtonsoft.Json.Schema
{

	public enum UndefinedSchemaIdHandling
	{
		None,
		UseTypeName,
		UseAssemblyQualifiedName
	}

	public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}




namespace B83.ExpressionParser
{
	public interface IValue
	{
		double Value{ get; }
	}

	/// <summary>
	/// Takes any number of doubles and returns one double. MultiResultDelegate returns an array.
	/// </summary>
	public delegate double ExpressionDelegate(params double[] aParams);

	public delegate double[] MultiResultDelegate(params double[] aParams);
}



#endregion
