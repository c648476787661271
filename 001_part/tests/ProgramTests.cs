/*
 * Runs the ConcurrentCollection program's entry point with console output captured, and checks
 * that it prints exactly two lines with matching single-threaded and multi-threaded sums.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

public class ProgramTests
{
    [Fact]
    public void MainPrintsEqualSingleAndMultiThreadedSums()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        // One empty line on standard input means a read by the program receives input instead of
        // waiting on the real console.
        Console.SetIn(new StringReader(Environment.NewLine));

        // The program's own entry point, as `dotnet run` starts it.
        Assembly.Load("ConcurrentCollection").EntryPoint.Invoke(null, null);

        // Dropping empty entries removes the blank piece left after the final newline, so only
        // printed text is compared.
        var lines = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(new[] { "Single Thread Sum = 12497500", "MultiThreaded  Sum = 12497500" }, lines);
    }
}
