namespace SOLVOFEN.NetExtension.Exceptions;

using System.Runtime.Serialization;

[Serializable]
public class UnexpectedValueException : NotSupportedException
{
    /// <summary>
    /// nameof(Enum) is always the literal "Enum", not the actual enum type name.
    /// </summary>
    public UnexpectedValueException(Enum enumValue)
        : base($"Value '{enumValue}' of enumeration '{nameof(Enum)}' is not supported")
    {
    }

    /// <summary>
    /// Required for the legacy ISerializable deserialization path.
    /// </summary>
    protected UnexpectedValueException(SerializationInfo serializationInfo, StreamingContext streamingContext)
        : base(serializationInfo, streamingContext)
    {
    }
}
