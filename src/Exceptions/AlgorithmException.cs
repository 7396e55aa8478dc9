/*
 * Exception type with no added members, offering the parameterless, message, message-and-inner and
 * serialization constructors of Exception.
 */
namespace SOLVOFEN.NetExtension.Exceptions;

[Serializable]
public class AlgorithmException : Exception
{
    public AlgorithmException()
    {
    }

    protected AlgorithmException(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }

    public AlgorithmException(string message)
        : base(message)
    {
    }

    public AlgorithmException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }
}
