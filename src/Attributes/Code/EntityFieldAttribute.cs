/*
 * Declares a sealed marker attribute that carries no data and applies only to properties.
 */
namespace SOLVOFEN.NetExtension.Attributes.Code;

[AttributeUsage(AttributeTargets.Property)]
public sealed class EntityFieldAttribute : Attribute { }
