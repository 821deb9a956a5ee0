/*
 * Tests the script engine two ways. A Runner subclass builds a script of Repeat 2 { Delay 0.3 s }
 * followed by a Prompt and records each engine event as a readable name. That trace checks event
 * order, pausing and aborting through the static ScriptStep flags. A separate test parses a text
 * script from the script data folder and checks that Display reproduces it exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ScriptEngine;
using Xunit;

namespace ScriptEngine.Tests
{
    public class ScriptEngineTests
    {
        // The runner as the program creates it, running Repeat 2 { Delay } then Prompt.
        class Runner : ScriptEngineControl
        {
            /// <summary>
            /// Handlers fire on the engine's run thread while the test thread reads, so Events is
            /// always touched under its own lock.
            /// </summary>
            public readonly List<string> Events = new List<string>();
            public readonly ManualResetEvent Paused = new ManualResetEvent(false);
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public Action OnDelayEntered = () => { };
            /// <summary>
            /// Steps are known to handlers only by their GUID string, so this map turns ids back
            /// into the short names used in traces.
            /// </summary>
            readonly Dictionary<string, string> names = new Dictionary<string, string>();

            public Runner()
            {
                Script script = new Script("Test");
                CurrentScript = script;
                CountingLoop loop = new CountingLoop(2);
                Delay delay = new Delay();
                delay.Duration = 0.3;
                Prompt prompt = new Prompt("Go on");
                Form form = new Form();
                // Setting DialogResult on Shown closes the prompt's form at once, so Prompt
                // finishes without an operator.
                form.Shown += (s, e) => form.DialogResult = DialogResult.OK;
                prompt.SetForm(form);
                script.Add(loop);
                loop.Add(delay);
                script.Add(prompt);
                Name(script, "script"); Name(loop, "loop"); Name(delay, "delay"); Name(prompt, "prompt");
                script.enterScript += (st, d) => Add("enterScript", null);
                // exitScript sets Done after recording, so a test that waits on Done sees the
                // final entry already in the trace.
                script.exitScript += (st, d) => { Add("exitScript:" + d, null); Done.Set(); return null; };
                script.enterStep += (st, d) => Add("enter:", d);
                script.exitStep += (st, d) => Add("exit:", d);
                script.enterIteration += (st, d) => Add("iter:", d);
                // Paused is set before the entry is recorded, so a test woken by it may not yet
                // see "pause" in the trace.
                script.pauseStep += (st, d) => { Paused.Set(); return Add("pause", null); };
                script.resumeStep += (st, d) => Add("resume", null);
            }

            void Name(ScriptStep step, string name)
            {
                step.UniqueIdentifier = Guid.NewGuid();
                names[step.UniqueIdentifier.ToString()] = name;
            }

            genericStepError Add(string what, string id)
            {
                // Ids come from handler data; an id not named through Name would throw
                // KeyNotFoundException here.
                string e = what + (id == null ? "" : names[id]);
                lock (Events) Events.Add(e);
                // The hook runs on each entry into the delay, which is twice with the loop count
                // of 2.
                if (e == "enter:delay") OnDelayEntered();
                return null;
            }

            /// <summary>
            /// runState is read under a lock on runThread, the same object the engine's run thread
            /// is expected to lock.
            /// </summary>
            public genericStepError Result { get { lock (runThread) return runState; } }
            public string Trace { get { lock (Events) return string.Join(" ", Events); } }
        }

        [Fact]
        public void RunsLoopDelayAndPromptWithEventsInOrder()
        {
            Runner runner = new Runner();
            runner.Run();
            Assert.True(runner.Done.WaitOne(10000));
            Assert.Equal(StepError.NoError, runner.Result);
            // Each of the two iterations gives this same run of four events, so the string appears
            // twice in the full trace.
            string iteration = "iter:loop enter:loop enter:delay exit:delay ";
            Assert.Equal("enterScript enter:script enter:loop " + iteration + iteration +
                "exit:loop enter:prompt exit:prompt exitScript:Completed", runner.Trace);
        }

        [Fact]
        public void PauseHoldsTheRunUntilCleared()
        {
            Runner runner = new Runner();
            // Pause is static and is set from the run thread at the first delay entry.
            runner.OnDelayEntered = () => ScriptStep.Pause = true;
            runner.Run();
            Assert.True(runner.Paused.WaitOne(10000));
            // While paused, the run must not finish within 1 s.
            Assert.False(runner.Done.WaitOne(1000));
            // The hook is emptied before the pause is cleared so the second delay entry does not
            // pause the run again.
            runner.OnDelayEntered = () => { };
            ScriptStep.Pause = false;
            Assert.True(runner.Done.WaitOne(10000));
            Assert.Contains("pause resume", runner.Trace);
            Assert.EndsWith("exitScript:Completed", runner.Trace);
        }

        [Fact]
        public void AbortEndsTheRunWithTheAbortResult()
        {
            Runner runner = new Runner();
            runner.OnDelayEntered = () => ScriptStep.Abort = true;
            runner.Run();
            Assert.True(runner.Done.WaitOne(10000));
            Assert.Equal(StepError.Abort, runner.Result);
            // Setting Abort on the first delay entry ends the run before the prompt step is ever
            // entered.
            Assert.DoesNotContain("prompt", runner.Trace);
            Assert.EndsWith("exitScript:Aborted", runner.Trace);
        }

        [Fact]
        public void TextScriptParsesAndDisplaysBack()
        {
            ScriptEngineControl control = new ScriptEngineControl();
            // The text has a line of four spaces, a comment line and an empty line; Display must
            // give back every one of them character for character.
            string text = "Script Demo version 4\n{\n    Repeat 2 times\n    {\n        Delay(3 sec)\n    }\n" +
                "    \n    // operator loads the plate\n\n    Prompt(Load the samples)\n}\n";
            string file = Path.Combine(Utilities.SystemSettings.GetScriptDataPath(), "Demo.txt");
            File.WriteAllText(file, text);
            // Load gives back the same Script object it was called on.
            Assert.Same(control.CurrentScript, control.CurrentScript.Load("Demo"));
            // The file is deleted before Display, so the output comes from the parsed script, not
            // from the file.
            File.Delete(file);
            Assert.Equal(text, control.CurrentScript.Display());
        }
    }
}
