/*
 * The ordered child steps of a RunStep; raises ListChanged whenever a step is added, removed or
 * replaced. Serialized by XmlMethod as the Steps/Step array.
 */
using System.Collections.ObjectModel;

namespace TalvoTor
{
    public class RunStepList : Collection<RunStep>
    {
        public event ListChangedHander ListChanged;

        /// <summary>
        /// Returns this same instance, not a copy, so code that goes through Steps edits these
        /// items and still raises ListChanged.
        /// </summary>
        public RunStepList Steps
        {
            get { return this; }
        }

        public void Add(RunStepList steps)
        {
            // A null argument is ignored, and adding the list to itself is skipped, because
            // enumerating a collection while Add inserts into it throws InvalidOperationException.
            if (steps == null || steps == this) return;
            // Each step goes through Add, so ListChanged fires once per step: appending three
            // steps raises three events.
            foreach (RunStep step in steps)
                Add(step);
        }

        public RunStep[] ToArray()
        {
            RunStep[] steps = new RunStep[Count];
            CopyTo(steps, 0);
            return steps;
        }

        /// <summary>
        /// This override and the three below cover every way Collection&lt;T&gt; changes its
        /// contents, and each one raises after the base change, so handlers see the updated list.
        /// </summary>
        protected override void InsertItem(int index, RunStep item)
        {
            base.InsertItem(index, item);
            OnListChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnListChanged();
        }

        protected override void SetItem(int index, RunStep item)
        {
            base.SetItem(index, item);
            OnListChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            OnListChanged();
        }

        protected void OnListChanged()
        {
            if (ListChanged != null) ListChanged();
        }
    }
}
