/*
 * Runs the built Sys.dll as a child process with standard input and output redirected, sends it a
 * range or a key, and matches the lines it prints. Each test calls Start first, which sets the
 * process field that ReadLine, FirstRow and PressKeyAndWaitForEnd read from. Dispose ends any
 * process still running and deletes the samples file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Sys.Tests
{
    /// <summary>
    /// Starts the built program as its users do, on the stand-in card and console beside Sys.dll,
    /// with PCIE9759C_SAMPLES pointing at a file of raw codes that the test writes.
    /// </summary>
    public sealed class ProgramTests : IDisposable
    {
        const string Prompt = "Please Select Input Range[0-3]:";
        static readonly TimeSpan Patience = TimeSpan.FromSeconds(20);

        readonly string samples = Path.GetTempFileName();
        Process program;

        public ProgramTests()
        {
            // Two scans, CH0 CH1 CH2 CH3 each.
            File.WriteAllText(samples, "0 16384 -16384 8192\n-32768 4096 -8192 24576\n");
        }

        public void Dispose()
        {
            // A test that presses no key, such as the one that closes input, leaves the program
            // running, so it is killed here.
            if (program != null && !program.HasExited)
                program.Kill();
            File.Delete(samples);
        }

        void Start(bool withCard)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Sys.dll"));
            // In the C locale the program formats numbers with a dot, which the expected values
            // such as 312.5 need.
            start.Environment["LC_ALL"] = "C";
            // Removing any value inherited from the test runner keeps the run without a card from
            // opening one.
            start.Environment.Remove("PCIE9759C_SAMPLES");
            if (withCard)
                start.Environment["PCIE9759C_SAMPLES"] = samples;
            program = Process.Start(start);
        }

        string ReadLine()
        {
            // Result throws if no line arrives within Patience, and a null line means the output
            // has ended.
            string line = program.StandardOutput.ReadLineAsync().WaitAsync(Patience).Result;
            Assert.NotNull(line);
            return line;
        }

        /// <summary>Reads up to the first row of CH0..CH3, counting the range prompts on the way.</summary>
        string FirstRow(out int prompts)
        {
            prompts = 0;
            string line;
            // Lines other than the prompt are skipped. If output ends before any row appears,
            // ReadLine's assertion fails.
            while (!(line = ReadLine()).StartsWith("CH0="))
                if (line == Prompt)
                    prompts++;
            return line.TrimEnd();
        }

        void PressKeyAndWaitForEnd()
        {
            program.StandardInput.Write('q');
            program.StandardInput.Flush();
            // Reading the rest now drains the pipe, so the program does not block on writing while
            // the test waits for it to exit.
            Task<string> rest = program.StandardOutput.ReadToEndAsync();
            Assert.True(program.WaitForExit((int)Patience.TotalMilliseconds), "the program did not end on a key");
            rest.Wait();
        }

        /// <summary>
        /// Range 0 maps code 16384 to 5000 mV, so a code of 32768 is 10000 mV, and each higher
        /// range halves this. At range 2, CH1 code 4096 gives 4096 × 2500 / 32768 = 312.5.
        /// </summary>
        [Theory]
        [InlineData(0, "CH0=0    CH1=5000    CH2=-5000    CH3=2500", "CH0=-10000    CH1=1250    CH2=-2500    CH3=7500")]
        [InlineData(1, "CH0=0    CH1=2500    CH2=-2500    CH3=1250", "CH0=-5000    CH1=625    CH2=-1250    CH3=3750")]
        [InlineData(2, "CH0=0    CH1=1250    CH2=-1250    CH3=625", "CH0=-2500    CH1=312.5    CH2=-625    CH3=1875")]
        [InlineData(3, "CH0=0    CH1=625    CH2=-625    CH3=312.5", "CH0=-1250    CH1=156.25    CH2=-312.5    CH3=937.5")]
        public void PrintsEachScanInMillivoltsForTheRangeUntilAKey(int range, string firstScan, string secondScan)
        {
            Start(withCard: true);
            program.StandardInput.WriteLine(range);
            program.StandardInput.Flush();

            Assert.Equal(firstScan, FirstRow(out int prompts));
            Assert.Equal(1, prompts);
            Assert.Equal(secondScan, ReadLine().TrimEnd());
            PressKeyAndWaitForEnd();
        }

        [Fact]
        public void AsksAgainForARangeOutsideZeroToThreeOrNotANumberAndTakesZeroAtEndOfInput()
        {
            Start(withCard: true);
            program.StandardInput.Write("4\nten\n");
            program.StandardInput.Close();

            Assert.Equal("CH0=0    CH1=5000    CH2=-5000    CH3=2500", FirstRow(out int prompts));
            // There is one prompt at the start, one after 4 and one after ten. The closed input
            // then gives range 0, whose first row is expected.
            Assert.Equal(3, prompts);
        }

        [Fact]
        public void EndsWithAnErrorWhenNoCardOpens()
        {
            Start(withCard: false);

            Assert.Equal("PCIE9759C_CreateDevice error", ReadLine());
            PressKeyAndWaitForEnd();
        }
    }
}
