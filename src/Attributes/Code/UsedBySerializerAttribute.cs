/*
 * Declares a sealed marker attribute with no data for constructors, methods, properties and
 * fields.
 */
namespace SOLVOFEN.NetExtension.Attributes.Code;

[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
public sealed class UsedBySerializerAttribute : Attribute { }
