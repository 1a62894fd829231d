/*
 * Tests FastReg both through Main and by calling it directly, covering output format, the usage
 * error, the match timeout, empty input and progress reports. The direct tests run Process on the
 * test thread and check the event with a zero timeout, so they never block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace FastReg
{
    public class FastRegTests
    {
        [Fact]
        public void MainWritesGroupsOfEachMatchingLine()
        {
            StringWriter output = new StringWriter();
            // The input mixes CRLF and LF endings, a blank line and a non-matching line. Only the
            // three key=value lines produce output, with each group followed by the separator and
            // each line ended by Environment.NewLine.
            Console.SetIn(new StringReader("k1=v1\r\nk2=v2\n\nno match\nk3=v3"));
            Console.SetOut(output);

            Assert.Equal(0, Program.Main(new string[] { @"(\w+)=(\w+)", ";" }));
            string nl = Environment.NewLine;
            Assert.Equal("k1;v1;" + nl + "k2;v2;" + nl + "k3;v3;" + nl, output.ToString());
        }

        [Fact]
        public void MainWithoutBothArgumentsReturnsOne()
        {
            Assert.Equal(1, Program.Main(new string[] { "(a)" }));
        }

        [Fact]
        public void SlowMatchStopsProcessAndReleasesWaiters()
        {
            FastReg fastReg = new FastReg();
            // The nested quantifier and the trailing '!' force heavy backtracking, so the match
            // times out. The exception must escape Process, yet the event is still set and
            // isRunning cleared.
            fastReg.regexString = "(a+)+$";
            fastReg.inputString = new string('a', 40) + "!";
            fastReg.betweenMarkeds = ",";
            fastReg.regFinishEvent = new ManualResetEvent(false);
            fastReg.isRunning = true;

            Assert.Throws<RegexMatchTimeoutException>(() => fastReg.Process());
            Assert.True(fastReg.regFinishEvent.WaitOne(0));
            Assert.False(fastReg.isRunning);
        }

        [Fact]
        public void EmptyInputFinishesTheRun()
        {
            FastReg fastReg = new FastReg();
            fastReg.regexString = "(a)";
            fastReg.inputString = "";
            fastReg.regFinishEvent = new ManualResetEvent(false);
            fastReg.isRunning = true;

            fastReg.Process();
            Assert.True(fastReg.regFinishEvent.WaitOne(0));
            Assert.False(fastReg.isRunning);
        }

        [Fact]
        public void ProgressIsReportedAfterEachLine()
        {
            List<int> values = new List<int>();
            FastReg fastReg = new FastReg();
            fastReg.regexString = "(a)";
            fastReg.inputString = "a\nb\nc";
            fastReg.regFinishEvent = new ManualResetEvent(false);
            fastReg.SetProgressDelegate = values.Add;

            fastReg.Process();
            // Three input lines give three reports, and the last one is 100.
            Assert.Equal(new int[] { 20, 60, 100 }, values);
        }
    }
}
