/*
 * Checks two parts of the build from outside. The batch-file generator is reached by reflection on
 * its non-public Main, once with a target folder and once with none. The random generator is
 * sampled many times to show its values stay inside the asked bounds.
 */
using System;
using System.IO;
using System.Reflection;
using RandomGen;
using Xunit;

namespace Tests
{
    public class BuildTests
    {
        private static void RunBatchFileMain(params string[] args)
        {
            // Main takes a string array, so the whole args array is passed as the single element
            // of the invoke argument list.
            Type program = Assembly.Load("CreateDegasPumpBatchFiles").GetType("CreateDegasPumpBatchFiles.Program");
            program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
        }

        [Fact]
        public void BatchFilesCallThePumpProgramFromTheGivenFolder()
        {
            // The folder ends in a separator because the expected paths and file names below are
            // joined to it by plain concatenation.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            RunBatchFileMain(folder);
            Assert.Equal("\"" + folder + "AutoStartDegasPump.exe\" on", File.ReadAllText(folder + "AutoStartDegasPump.bat").Trim());
            Assert.Equal("\"" + folder + "AutoStartDegasPump.exe\" off", File.ReadAllText(folder + "AutoStopDegasPump.bat").Trim());
        }

        [Fact]
        public void BatchFilesNeedAFolderArgument()
        {
            // The working directory is saved and restored because a run with no folder argument is
            // checked against the current directory, which must be left with no files.
            string cwd = Directory.GetCurrentDirectory();
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Directory.SetCurrentDirectory(folder);
                RunBatchFileMain();
                Assert.Empty(Directory.GetFiles(folder));
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        [Theory]
        [InlineData(eDistrType.UNIFORM)]
        [InlineData(eDistrType.GAUSSIAN_NB)]
        public void RandomValuesStayInsideTheAskedRange(eDistrType type)
        {
            using (var generator = new RandomGenerator(type, 1, 0.2))
            {
                for (int i = 0; i < 2000; i++)
                {
                    int value = generator.GetNextPointMinMax(5, 20);
                    // Assert.InRange is inclusive, so each of the 2000 draws may equal 5 or 20 but
                    // nothing outside.
                    Assert.InRange(value, 5, 20);
                }
            }
        }
    }
}
