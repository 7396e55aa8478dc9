/*
 * Declares a sealed marker attribute with no data, allowed on properties, fields, events,
 * parameters and return values.
 */
namespace SOLVOFEN.NetExtension.Attributes.Code;

[AttributeUsage(AttributeTargets.Property 
                | AttributeTargets.Field 
                | AttributeTargets.Event
                | AttributeTargets.Parameter
                | AttributeTargets.ReturnValue)]
public sealed class ValidatedNotNullAttribute : Attribute { }
