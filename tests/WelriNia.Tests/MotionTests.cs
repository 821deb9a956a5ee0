/*
 * Tests the simulated motion controller loaded from a config file: homing, moves to named points,
 * soft-limit errors, a live controller outliving a collected one, and the parameter editor's grid.
 * Each test builds its own controller and disconnects it in a finally block. The expected
 * positions, limits and grid values come from that config file.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using WelriNia;
using Xunit;

namespace Tests
{
    // One class: the controllers share their status and monitor thread, so these run one at a time.
    public class MotionTests
    {
        private static MotionController Simulator()
        {
            // The cast fails with an InvalidCastException if the factory returns a type other than
            // Simulator.
            MotionController c = MotionFactory.Factory.Create("Simulator", "E220_Simulator.cfg");
            ((Simulator)c).SpeedFactor = 10;
            return c;
        }

        [Fact]
        public void HomeThenMoveToANamedPoint()
        {
            MotionController c = Simulator();
            List<MotionStatus> updates = new List<MotionStatus>();
            // Position updates can arrive on another thread, so the list is locked both when it is
            // added to and when it is read.
            c.PositionUpdateEvent += (s, e) => { lock (updates) updates.Add(e.Status); };
            try
            {
                Assert.Equal(MotionError.NoError, c.Home());
                Assert.Equal(new double[] { 0, 0, 0, 0 }, (double[])c.Position);
                Assert.Equal(MotionError.NoError, c.Move("Manual Load Position", ExecutionMode.Blocking));
                double[] p = c.Position;
                // Each of the 4 axes is compared with the point's stored coordinate to 6 decimal
                // places.
                for (int i = 0; i < 4; i++) Assert.Equal(c.PointList["Manual Load Position"][i], p[i], 6);
                Assert.Equal(MotionStatus.Idle, c.Status);
                lock (updates) Assert.Contains(MotionStatus.Moving, updates);
            }
            finally { c.Disconnect(); }
        }

        [Fact]
        public void AMovePastTheSoftLimitEndsWithTheLimitErrorAndTheNextMoveRuns()
        {
            MotionController c = Simulator();
            try
            {
                c.Home();
                // A target of 130 on axis 3 is past the forward soft limit. The move returns
                // ForwardLimit, Error keeps it, and the axis stops at or before the limit.
                Assert.Equal(MotionError.ForwardLimit, c.Move(new double[] { 0, 0, 0, 130 }));
                Assert.Equal(MotionError.ForwardLimit, c.Error);
                Assert.True(c.Position[3] <= c.ForwardSoftLimit[3]);
                // The limit error does not block the next move, which returns NoError.
                Assert.Equal(MotionError.NoError, c.Move("Center Position", ExecutionMode.Blocking));
            }
            finally { c.Disconnect(); }
        }

        [Fact]
        public void ADiscardedControllerLeavesTheLiveOneConnected()
        {
            MotionController c = Simulator();
            try
            {
                c.Home();
                // Built on another thread so that no stack slot keeps it alive.
                Thread t = new Thread(() => new Galil_DMC_2143());
                t.Start();
                t.Join();
                // Collects and finalizes the discarded controller; the live one must still be idle
                // with its monitor thread flag on.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.Equal(MotionStatus.Idle, c.Status);
                Assert.True(c.RunMonitorThread);
            }
            finally { c.Disconnect(); }
        }

        [Fact]
        public void TheParameterGridShowsTheLoadedAxisValues()
        {
            MotionController c = Simulator();
            try
            {
                MotionParameterEditor editor = new MotionParameterEditor(c);
                editor.UpdateGridView();
                // The grid is the editor's first child control.
                DataGridView grid = (DataGridView)editor.Controls[0];
                // Cells are indexed as grid[axis column, row], with the row taken from
                // DataGridHeader.
                Assert.Equal(116.0, grid[3, (int)DataGridHeader.ForwardSoftLimit].Value);
                Assert.Equal(-95.0, grid[2, (int)DataGridHeader.ReverseSoftLimit].Value);
                Assert.Equal(11.0, grid[2, (int)DataGridHeader.VelocityCommand].Value);
                Assert.Equal(200 * 64 / 5.08, (double)grid[0, (int)DataGridHeader.StepsPerMM].Value, 6);
                // Named points follow the MotionPoint row: each row header is the point's name,
                // and column 0 holds its first coordinate.
                Assert.Equal("Manual Load Position", grid.Rows[(int)DataGridHeader.MotionPoint + 1].HeaderCell.Value);
                Assert.Equal(98.0, grid[0, (int)DataGridHeader.MotionPoint + 1].Value);
            }
            finally { c.Disconnect(); }
        }
    }
}
