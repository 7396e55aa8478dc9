/*
 * Lists the EditorType choices and declares a property attribute that stores one of them and an
 * optional ItemsSource string.
 */
namespace SOLVOFEN.NetExtension.Attributes.Editor;

public enum EditorType
{
    Default,

    Date,
    DateYearAndMonth,

    DateTime,
    
    Time,
    TimeHourAndMinute,

    Collection
}

[AttributeUsage(AttributeTargets.Property)]
public class EditorTypeAttribute : Attribute
{
    public EditorType Type { get; }
    /// <summary>
    /// Stays null when the one-argument constructor is used.
    /// </summary>
    public string? ItemsSource { get; }

    public EditorTypeAttribute(EditorType type)
    {
        Type = type;
    }

    public EditorTypeAttribute(EditorType type, string itemsSource)
    {
        Type = type;
        ItemsSource = itemsSource;
    }
}
