/*
 * Builds and tracks the step controls of a processing method inside a parent panel. Each step gets
 * a step panel. A group step gets a begin panel, one indented panel per child step and an end
 * panel, and the begin and end panels are linked to each other. Added steps are also recorded in a
 * step collection, and removing a panel removes its step there too. Panels taken out of the parent
 * are kept in a list and disposed only when the collection itself is disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TalvoTor {
	public class MethodPanelCollection : IDisposable {
		private Panel parentPanel_;
		/// <summary>
		/// Panels removed from the parent, held until `Dispose` frees them.
		/// </summary>
		private List<Control> disposablePanel_;
		private MethodStepCollection stepCollection_;

		private RunningStepPanel currentStepPanel_ = null;
		private bool isEditable_ = false;

		/// <summary>
		/// Constructor
		/// </summary>
		public MethodPanelCollection ( Panel parent, RunStepList steps, bool isEditable ) {
			// `Debug.Assert` checks only in debug builds; release builds accept nulls here.
			System.Diagnostics.Debug.Assert( parent != null && steps != null );

			parentPanel_ = parent;
			IsEditable = isEditable;
			disposablePanel_ = new List<Control>();
			stepCollection_ = new MethodStepCollection( steps );
		}

		public Panel ParentPanel {
			get { return parentPanel_; }
			set { parentPanel_ = value; }
		}

		public RunningStepPanel CurrentStepPanel {
			get { return currentStepPanel_; }
			set { currentStepPanel_ = value; }
		}

		public bool IsEditable {
			get { return isEditable_; }
			set { isEditable_ = value; }
		}

		public void SetStepSelected ( RunningStepPanel stepPanel, bool isSelected ) {
		}

		public void Dispose () {
			Clear();
			// Walks backwards so removing items does not shift the ones still to visit.
			for (int i = disposablePanel_.Count - 1; i >= 0; i--) {
				RunningStepPanel panel = disposablePanel_[i] as RunningStepPanel;
				disposablePanel_.Remove( panel );
				panel.Dispose();
			}
		}

		private RunningStepPanel Create ( PanelType type, RunStep step ) {
			RunningStepPanel panel = new RunningStepPanel();
			switch ( type ) {
				case PanelType.StepPanel:
					panel.SetObject( step, parentPanel_.Width );
					panel.IsSelectable = IsEditable;
					break;
				case PanelType.EndGroupPanel:
					GroupRunStep gstep = step as GroupRunStep;
					System.Diagnostics.Debug.Assert( gstep != null );
					// The end marker has a fixed 26-pixel height and cannot be edited, deleted,
					// moved or selected.
					panel.LabelImage = Properties.Resources.loop_connector;
					panel.Height = 26;
					panel.LoopTopVisible = true;
					panel.IsEditable = false;
					panel.IsDeletable = false;
					panel.IsMovable = false;
					panel.Dock = DockStyle.Top;
					panel.IsSelectable = false;
					// The label follows the iteration count: 3 iterations give "End Repeat", 1
					// gives "End Group", matching the begin panel's "Repeat" or "Group".
					if ( gstep.Iterations > 1 )
						panel.Label = "End Repeat";
					else
						panel.Label = "End Group";
					break;
				case PanelType.BeginGroupPanel:
					gstep = step as GroupRunStep;
					System.Diagnostics.Debug.Assert( gstep != null );
					panel.SetObject( step, parentPanel_.Width );
					// The begin panel's editing rights follow the collection's `IsEditable`, so a
					// group is moved or deleted through its begin panel.
					panel.IsEditable = IsEditable;
					panel.IsDeletable = IsEditable;
					panel.IsMovable = IsEditable;
					panel.IsSelectable = IsEditable;
					if ( gstep.Iterations < 2 )
						panel.SetGroupType( "Group" );
					else
						panel.SetGroupType( "Repeat" );
					break;
			}
			return panel;
		}

		public void Create ( RunStep runStep ) {
			RunningStepPanel panel;
			if ( runStep is GroupRunStep ) {
				// Controls are added end panel first, then the children in reverse, then the begin
				// panel. With top docking, as the end panel uses, the last-added control is placed
				// highest. The result reads begin, children in order, end.
				RunningStepPanel endLoopFrame = Create( PanelType.EndGroupPanel, runStep ) as RunningStepPanel;
				parentPanel_.Controls.Add( endLoopFrame );

				GroupRunStep gstep = runStep as GroupRunStep;
				for ( int i = gstep.Steps.Count - 1; i >= 0; i-- ) {
					RunStep rstep = gstep.Steps[i];
					RunningStepPanel rpanel = Create( PanelType.StepPanel, rstep );
					rpanel.IndentLabel( true );
					parentPanel_.Controls.Add( rpanel );
				}

				RunningStepPanel beginLoopFrame = Create( PanelType.BeginGroupPanel, runStep ) as RunningStepPanel;
				beginLoopFrame.PartnerPanel = endLoopFrame;
				endLoopFrame.PartnerPanel = beginLoopFrame;
				parentPanel_.Controls.Add( beginLoopFrame );
			} else {
				panel = Create( PanelType.StepPanel, runStep );
				parentPanel_.Controls.Add( panel );
			}
		}

		public void Add ( RunStep runStep ) {
			System.Diagnostics.Debug.Assert( runStep != null );
			// The step is recorded before its panels are built.
			stepCollection_.Add( runStep );
			Create( runStep );
		}

		public void Clear () {
			if ( parentPanel_ == null || parentPanel_.Controls == null )
				return;

			System.Windows.Forms.Control.ControlCollection ctrlCollection = parentPanel_.Controls;
			parentPanel_.Controls.Clear();
			for ( int i = ctrlCollection.Count - 1; i >= 0; i-- ) {
				disposablePanel_.Add( parentPanel_.Controls[i] );
			}
		}

		public void Remove ( int index ) {
			if ( parentPanel_.Controls == null || parentPanel_.Controls.Count <= index )
				return;
			RunningStepPanel panel = parentPanel_.Controls[index] as RunningStepPanel;
			parentPanel_.Controls.RemoveAt( index );
			disposablePanel_.Add( panel );
			// The removed panel is kept for disposal, and its step is dropped from the step
			// collection.
			stepCollection_.Remove( ( panel as RunningStepPanel ).Step );
		}

		public void Remove ( RunningStepPanel stepPanel ) {
			if ( stepPanel == null || parentPanel_.Controls == null )
				return;
			parentPanel_.Controls.Remove( stepPanel );
			disposablePanel_.Add( stepPanel );
			stepCollection_.Remove( stepPanel.Step );
		}

		public void InsertStep ( int index, RunStep runStep ) {

		}

		public RunningStepPanel Get ( RunStep runStep ) {
			if ( parentPanel_.Controls == null )
				return null;

			// The current step panel is checked first as a shortcut; otherwise every panel is
			// searched, and null is returned if none holds the step.
			if ( currentStepPanel_ != null && currentStepPanel_.Step.IsSameObject( runStep ) )
				return currentStepPanel_;

			foreach ( Control ctrl in parentPanel_.Controls ) {
				if ( ctrl is RunningStepPanel ) {
					RunningStepPanel panel = ctrl as RunningStepPanel;
					if ( panel.Step != null && panel.Step.IsSameObject( runStep ) )
						return panel;
				}
			}
			return null;
		}

		public RunningStepPanel Get ( int index ) {
			// The index counts parent controls, and a control that is not a step panel makes the
			// cast throw.
			if ( parentPanel_.Controls == null || parentPanel_.Controls.Count <= index )
				return null;
			return (RunningStepPanel)parentPanel_.Controls[index];
		}
	}
}
