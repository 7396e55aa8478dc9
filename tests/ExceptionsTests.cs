/*
 * Checks that AlgorithmException keeps its message and inner exception, and that
 * UnexpectedValueException is a NotSupportedException naming the enum value and the enum type.
 */
using SOLVOFEN.NetExtension.Exceptions;

namespace SOLVOFEN.NetExtension.Tests;

public class ExceptionsTests
{
    [Fact]
    public void AlgorithmException_keeps_message_and_inner_exception()
    {
        var inner = new InvalidOperationException();
        var exception = new AlgorithmException("no solution", inner);
        Assert.Equal("no solution", exception.Message);
        Assert.Same(inner, exception.InnerException);
    }

    [Fact]
    public void UnexpectedValueException_names_the_value_and_its_enumeration()
    {
        var exception = new UnexpectedValueException(DayOfWeek.Monday);
        Assert.IsAssignableFrom<NotSupportedException>(exception);
        // The message uses the value's name and the enum's short type name, not its namespace.
        Assert.Equal("Value 'Monday' of enumeration 'DayOfWeek' is not supported", exception.Message);
    }
}
