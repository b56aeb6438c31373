using System;

namespace GameLogicSupport.Json
{

/// <summary>
/// Marks a class whose JSON is read through a type tag or a data constructor. It is a marker: the
/// reader goes by the type's _typesByTag table and the attributes on its members.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class JsonPolymorphicAttribute : Attribute {
}

}
