/*
 * The edit and display controls of the sample ExampleStep: the display panel shows its two
 * parameters.
 */
using System.Windows.Forms;

namespace TalvoTor
{
	public class ExampleStepEdit : UserControl
	{
		protected ExampleStep _step;

		public ExampleStepEdit( ExampleStep step )
		{
			_step = step;
		}
	}

	public class ExampleStepPanel : UserControl
	{
		protected ExampleStep _step;
		protected Label _label = new Label();

		public ExampleStepPanel( ExampleStep step )
		{
			_step = step;
			_label.AutoSize = true;
			Controls.Add( _label );
			UpdateObject();
		}

		public void UpdateObject()
		{
			_label.Text = _step.Param1 + " (" + _step.Param2 + ")";
		}
	}
}
