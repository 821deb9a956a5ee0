/*
 * The samples (wells) of a process step or a plate selection; raises ListChanged on every change.
 * ToString gives the labels joined by commas, the form ProcessRunStep.XmlSamples stores.
 */
using System.Collections.ObjectModel;

namespace TalvoTor
{
    public class SampleList : Collection<Sample>
    {
        public event ListChangedHander ListChanged;

        /// <summary>
        /// Each sample goes through Add, so ListChanged fires once per sample: adding three samples
        /// raises it three times.
        /// </summary>
        public void Add(SampleList samples)
        {
            // Skipping self avoids enumerating this list while it grows, which would make the
            // enumerator throw. A null argument is ignored.
            if (samples == null || samples == this) return;
            foreach (Sample sample in samples)
                Add(sample);
        }

        /// <summary>
        /// Compares labels with ordinal string equality and returns the first match, or null when
        /// no label matches.
        /// </summary>
        public Sample Find(string label)
        {
            foreach (Sample sample in this)
                if (sample.Label == label) return sample;
            return null;
        }

        public void Reset()
        {
            Clear();
        }

        /// <summary>
        /// Labels A1 and B2 give "A1,B2". An empty list gives an empty string.
        /// </summary>
        public override string ToString()
        {
            string[] labels = new string[Count];
            for (int i = 0; i < Count; i++) labels[i] = this[i].Label;
            return string.Join(",", labels);
        }

        protected override void InsertItem(int index, Sample item)
        {
            // The base change runs first, so handlers already see the updated list.
            base.InsertItem(index, item);
            OnListChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnListChanged();
        }

        protected override void SetItem(int index, Sample item)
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
            // The event carries no arguments, so handlers must read the list themselves.
            if (ListChanged != null) ListChanged();
        }
    }
}
