/*
 * Fills a ComboBox with an enum's names and maps the selection back to the enum value.
 */
using System;
using System.Windows.Forms;

namespace TalvoTor
{
    public static class EnumeratedComboBox<T>
    {
        public static void EnumeratorToComboBox<E>(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            foreach (string name in Enum.GetNames(typeof(E)))
                comboBox.Items.Add(name);
        }

        public static void SetSelection(ComboBox comboBox, string name)
        {
            comboBox.SelectedItem = name;
        }

        public static object ComboBoxToEnumerator<E>(ComboBox comboBox)
        {
            return Enum.Parse(typeof(E), (string)comboBox.SelectedItem);
        }
    }
}
