/*
 * Declares a repeatable assembly-level attribute that takes a type, passes it to a NotNull check
 * in its constructor, and does not keep it.
 */
namespace SOLVOFEN.NetExtension.Attributes.Code;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public class AssemblyForceReferenceAttribute : Attribute
{
    public AssemblyForceReferenceAttribute(Type forcedType)
    {
        forcedType.NotNull(nameof(forcedType));
    }
}
