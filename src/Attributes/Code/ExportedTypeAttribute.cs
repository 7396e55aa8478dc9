/*
 * Declares a sealed marker attribute with no data for classes, structs, enums and interfaces.
 */
namespace SOLVOFEN.NetExtension.Attributes.Code;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
public sealed class ExportedTypeAttribute : Attribute { }
