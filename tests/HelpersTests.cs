/*
 * Unit tests for the library's conversion, equality, culture-name, file, path, math and set
 * helpers; each fact calls the static helpers or name types directly and asserts their results.
 * The culture fact swaps the thread's current culture and restores it in a finally block, so later
 * tests on that thread see the culture they started with. The file fact works under a fresh
 * temporary directory and deletes it recursively afterwards.
 */
using System.Globalization;
using SOLVOFEN.NetExtension.Helpers;

namespace SOLVOFEN.NetExtension.Tests;

public class HelpersTests
{
    [Fact]
    public void Conversion_and_loose_equality()
    {
        Assert.Null(ConvertHelper.ChangeType<int?>(null));
        Assert.Equal(5, ConvertHelper.ChangeType<int?>("5"));
        // The de-DE culture's comma decimal separator is what makes "1,5" read as 1.5.
        Assert.Equal(1.5, ConvertHelper.ChangeType<double>("1,5", CultureInfo.GetCultureInfo("de-DE")));
        Assert.True(ObjectEqualityHelper.IsSameValue(5m, "5"));
        // Values of different enum types count as the same when their numbers match: Monday and
        // Utc are both 1.
        Assert.True(ObjectEqualityHelper.IsSameValue(DayOfWeek.Monday, DateTimeKind.Utc));
        Assert.False(ObjectEqualityHelper.IsSameValue(5, 6));
        Assert.False(ObjectEqualityHelper.IsSameValue(5, null!));
        Assert.True(ObjectEqualityHelper.IsSameValue(null!, null!));
    }

    [Fact]
    public void Day_and_month_names_for_a_culture()
    {
        var previous = CultureInfo.CurrentCulture;
        // The current culture is set to Russian while the en-US check still yields "Friday", which
        // shows that names come from the culture passed in.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("ru-RU");
        try
        {
            var russian = CultureInfo.GetCultureInfo("ru-RU");
            Assert.Equal("понедельник", new DayOfWeekNames(russian, false).Monday);
            // The second argument true capitalizes the first letter; false keeps the culture's
            // lower-case form.
            Assert.Equal("Воскресенье", new DayOfWeekNames(russian, true).Sunday);
            Assert.Equal("Friday", new DayOfWeekNames(CultureInfo.GetCultureInfo("en-US"), false).Friday);
            Assert.Equal("январь", new MonthNames(russian, false).January);
            Assert.Equal("Декабрь", new MonthNames(russian, true).December);
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }

    [Fact]
    public void Files_and_paths()
    {
        var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        try
        {
            FileHelper.EnsureFileDirectoryExists(Path.Combine(root, "a", "b", "file.txt"));
            Assert.True(Directory.Exists(Path.Combine(root, "a", "b")));
            // A second call on a directory that already exists must not throw.
            FileHelper.EnsureFileDirectoryExists(Path.Combine(root, "a", "b", "file.txt"));
        }
        finally
        {
            Directory.Delete(root, recursive: true);
        }

        // A bare file name with no directory part is also accepted without error.
        FileHelper.EnsureFileDirectoryExists("report.txt");
        // Both the slash and the null character become underscores.
        Assert.Equal("a_b_c", PathHelper.ConvertToValidFileName("a/b\0c"));
    }

    [Fact]
    public void Small_math_and_sets()
    {
        Assert.Equal(1, MathHelper.Min(1, 2));
        Assert.Equal(2, MathHelper.Max(1, 2));
        // The non-null argument wins when the other is null; the result is null only when both
        // are.
        Assert.Equal(3, MathHelper.MinIgnoreNull<int>(null, 3));
        Assert.Equal(3, MathHelper.MaxIgnoreNull<int>(3, null));
        Assert.Equal(1, MathHelper.MinIgnoreNull<int>(1, 3));
        Assert.Equal(3, MathHelper.MaxIgnoreNull<int>(1, 3));
        Assert.Null(MathHelper.MinIgnoreNull<int>(null, null));
        // The points (0,1), (1,3) and (2,5) lie exactly on y = 2x + 1, so a is the slope 2 and b
        // the intercept 1.
        MathHelper.LinearRegression([0.0, 1.0, 2.0], [1.0, 3.0, 5.0], out var a, out var b);
        Assert.Equal((2.0, 1.0), (a, b));
        // Duplicates collapse to two items; Order is applied because a set's enumeration order is
        // not guaranteed.
        Assert.Equal([1, 2], HashSetHelper.Create(1, 2, 1).Order());
    }
}
