namespace SOLVOFEN.NetExtension.Exceptions;

using System.Runtime.Serialization;

[Serializable]
public class UnexpectedValueException : NotSupportedException
{
    /// <summary>
    /// The message names the value and its enumeration type.
    /// </summary>
    public UnexpectedValueException(Enum enumValue)
        : base($"Value '{enumValue}' of enumeration '{enumValue.GetType().Name}' is not supported")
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
