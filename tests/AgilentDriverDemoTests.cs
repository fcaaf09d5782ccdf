/*
 * Runs the demo program's entry point in-process against the simulated driver, then checks the
 * captured console text for identity, waveform and error-query lines and for no exception report.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

public class AgilentDriverDemoTests
{
	[Fact]
	public void MainRunsEveryJobOnTheSimulatedScope()
	{
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// One empty line lets a console read, such as the closing Enter prompt, return instead of
		// blocking the test.
		Console.SetIn(new StringReader(Environment.NewLine));

		Assembly.Load("AgilentDriverDemo").EntryPoint.Invoke(null, new object[] { new string[0] });

		string text = output.ToString();
		Assert.Matches(@"Identifier:  \S+  Revision: \S.*\r?\nDescription: \S", text);
		Assert.Matches(@"InstrumentModel: \S.*  FirmwareRevision: \S.*  Serial#: \S", text);
		Assert.Contains("Data points read: 100", text);
		Assert.Matches(@"First 4 points:  (\S+  ){4}\r?\n", text);
		Assert.Contains("ErrorQuery: 0", text);
		Assert.Contains("Closing initialized driver...", text);
		Assert.Contains("Done - Press Enter to Exit", text);
		Assert.DoesNotContain("Exception Error", text);
	}
}
