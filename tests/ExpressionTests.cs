/*
 * Checks the expression parser against four global variables: score 3, half 2.5, name Bob and flag
 * true. Variables clears the globals before setting them, so no test sees values left by another,
 * and each test holds the returned Play in a using declaration so it is disposed at the end.
 */
using Xunit;

/// <summary>Expressions (VariableParser, EquationNode) over the project variables in VariableControl.</summary>
public class ExpressionTests
{
    static Play Variables()
    {
        var play = new Play();
        VariableControl.clearGlobalVariables();
        VariableControl.setGlobalVariable(3, "score");
        VariableControl.setGlobalVariable(2.5f, "half");
        VariableControl.setGlobalVariable("Bob", "name");
        VariableControl.setGlobalVariable(true, "flag");
        return play;
    }

    [Fact]
    public void ExpressionsReadTheProjectVariables()
    {
        using var play = Variables();
        Assert.Equal(7f, VariableParser.parseToFloat("{score} * 2 + 1"));
        Assert.Equal("Bob has 3 points", VariableParser.parseToString("{name} has {score} points"));
        Assert.True(VariableParser.parseToBool("{score} >= 3"));
    }

    [Fact]
    public void NumbersFollowPrecedenceSignsAndParentheses()
    {
        using var play = Variables();
        (string, float)[] cases = {
            ("2+3*4", 14), ("8-3-1", 4), ("8-3+1", 6), ("8/4/2", 1), ("8/2*2", 8), ("2*3^2", 18),
            ("3*-2", -6), ("5--3", 8), ("-2+5", 3), ("2^-1", 0.5f), ("(2+3)*4", 20), ("10-(2+3)", 5),
            ("5/0", 0), ("5/(2-2)", 0), ("1 + 2", 3),
            ("{score}*{half}", 7.5f), ("{nobody}+1", 1), ("{name}+1", 1),
        };
        // Floats are compared exactly, the text naming the failing case; 8-3-1 and 8/4/2 pin
        // left-to-right order, division by zero gives 0, and an unknown name or a text value
        // counts as 0.
        foreach (var (text, value) in cases) Assert.True(value == VariableParser.parseToFloat(text), text);
        // These pin round-half-to-even: 2.5 gives 2 and 3.5 gives 4.
        Assert.Equal(2, VariableParser.parseToInt("2.5"));
        Assert.Equal(4, VariableParser.parseToInt("3.5"));
        Assert.Equal(2, VariableParser.parseToInt("{half}"));
    }

    [Fact]
    public void StringsSubstituteKnownNamesAndKeepUnknownOnes()
    {
        using var play = Variables();
        VariableControl.setGlobalVariable("", "empty");
        // In text an unknown name keeps its braces, an empty variable vanishes and the bool prints
        // as True.
        Assert.Equal("Hi {who}, Bob!", VariableParser.parseToString("Hi {who}, {name}!"));
        Assert.Equal("Bob True", VariableParser.parseToString("{empty}{name} {flag}"));
    }

    [Fact]
    public void ConditionsCompareNumbersTextAndTruthValues()
    {
        using var play = Variables();
        VariableControl.setGlobalVariable("", "empty");
        string[] truths = { "2>1", "1<2", "2>=2", "2<=2", "1!=2", "2==2", "2=2", "{score}+1==4", "{score}>{half}",
            "{name}==Bob", "{name} != Ann", "{flag}==TRUE", "False==false", "{flag}", "{empty}{flag}", "tRUe", "2==2.0" };
        string[] falsehoods = { "1>2", "2<1", "1>=2", "3<=2", "2!=2", "2==3", "1<2<3", "1==1==1", "{score}+1!=4",
            "{name}==bob", "{flag}==false", "{name}", "" };
        // Text comparison is case-sensitive ({name}==bob is false) but truth words are not, and a
        // chain such as 1<2<3 is false.
        foreach (var text in truths) Assert.True(VariableParser.evaluateInequality(text), text);
        foreach (var text in falsehoods) Assert.False(VariableParser.parseToBool(text), text);
    }

    [Fact]
    public void NamesAreCleanedAndRandomIsReserved()
    {
        using var play = Variables();
        VariableControl.setGlobalVariable(5, "my var!");
        Assert.Equal("myvar", VariableControl.cleanVariableName("{my var!}"));
        Assert.Equal(5f, VariableParser.parseToFloat("{myvar}"));
        // A value stored under randString changes nothing that follows: {my var} still reads myvar
        // and {random0to1} stays within 0 to 1.
        VariableControl.setGlobalVariable(7f, VariableControl.randString);
        Assert.Equal("5", VariableParser.parseToString("{my var}"));
        Assert.InRange(VariableParser.parseToFloat("{random0to1}"), 0f, 1f);
    }
}
