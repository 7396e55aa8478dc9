/*
 * Declares a property attribute that keeps the help message string given to its constructor.
 */
namespace SOLVOFEN.NetExtension.Attributes.Editor;

[AttributeUsage(AttributeTargets.Property)]
public class HelpAttribute : Attribute
{
    public string HelpMessage { get; }

    public HelpAttribute(string helpMessage)
    {
        HelpMessage = helpMessage;
    }
}
