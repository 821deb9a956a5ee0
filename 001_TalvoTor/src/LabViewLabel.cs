/*
 * Holds a label's format string plus show and reverse flags.
 */
namespace TalvoTor
{
	using System.Windows.Forms;

	public class LabViewLabel
	{
		public string Format { get; set; }
		public bool Show { get; set; }
		public bool Reverse { get; set; }
	}
}
