/*
 * Tests LargeNum only through its text output: each case builds values from a string or an
 * unsigned integer and checks ToString or ToShortString, so parsing, arithmetic and formatting are
 * always checked together.
 */
using Xunit;

// The wallet rests on LargeNum's parse, compare, add, subtract and short form.
public class LargeNumTests
{
    [Theory]
    [InlineData("1,234,567", "1234567")]
    [InlineData("1234567", "1234567")]
    [InlineData("123456", "123456")]
    [InlineData("12x", "0")]
    public void ParsesGroupedAndPlainDigits(string text, string expected)
    {
        Assert.Equal(expected, new LargeNum(text).ToString());
    }

    [Fact]
    public void ComparesAcrossGroups()
    {
        var a = new LargeNum("1,000,000");
        var b = new LargeNum("999,999");
        Assert.True(a.LargerThan(b));
        Assert.False(b.LargerThan(a));
        Assert.True(b.LitterThan(a));
        // Equal values are neither larger nor smaller, whether grouped or plain.
        Assert.False(a.LargerThan(new LargeNum("1000000")));
        Assert.False(a.LitterThan(new LargeNum("1000000")));
        Assert.True(a.Equals(new LargeNum("1000000")));
    }

    [Fact]
    public void AddCarriesIntoTheNextGroup()
    {
        Assert.Equal("1000", new LargeNum("999").Add("1").ToString());
        // Here 1,999,999 + 1 carries through both full groups into the millions.
        Assert.Equal("2000000", LargeNum.Add(new LargeNum("1,999,999"), new LargeNum(1UL)).ToString());
    }

    [Fact]
    public void DecreaseBorrowsFromTheNextGroup()
    {
        Assert.Equal("999", new LargeNum("1000").Decrease("1").ToString());
        Assert.Equal("0", new LargeNum("1,000,000").Decrease(1000000UL).ToString());
    }

    [Theory]
    [InlineData("1234567", "1.23m")]
    [InlineData("1004000", "1m")]
    [InlineData("999", "999")]
    public void ShortFormUsesTheTopGroupsUnit(string value, string expected)
    {
        Assert.Equal(expected, new LargeNum(value).ToShortString());
    }
}
