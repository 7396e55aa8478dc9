/*
 * Declares a parameterless marker attribute that may be applied only to interfaces.
 */
namespace SOLVOFEN.NetExtension.Attributes.Code;

[AttributeUsage(AttributeTargets.Interface)]
public class AbstractDeclarationAttribute : Attribute
{
    public AbstractDeclarationAttribute() { }
}
