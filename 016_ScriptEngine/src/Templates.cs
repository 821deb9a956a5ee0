/*
 * Delegate for step state events, and enums for step families, run modes and display formats.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Utilities;

namespace ScriptEngine
{
    public delegate void           ScriptDelegate(StepState state, string description);
	//****************************************
	// STEP TYPES
	//****************************************
	public enum StepFamily
	{
		BasicStep,
		Container,
		InputOutput,
		FlowControl,
		Logic,
		Application,
		Motion,
		/// <summary>
		/// These aliases share the values of existing members, so code cannot tell ForLoop and
		/// WhileLoop apart from FlowControl.
		/// </summary>
		ForLoop = FlowControl,
		WhileLoop = FlowControl,
		METHOD = Container,
		TreatmentStep = Application,
		StepFamily_Process = Motion
	}

	//****************************************
	// STEP MODES
	//****************************************
	public enum StepMode
	{
		SingleStep,
		Run,
		Simulate
	}

	//****************************************
	// STEP DISPLAY FORMATS
	//****************************************
	public enum StepFormat
	{
		Text,
		XML,
		UnCommentedText
	}

}
