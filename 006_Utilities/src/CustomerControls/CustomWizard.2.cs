/*
 * Keeps several child controls stacked so that only one is shown at a time; showing a child makes
 * it visible, focuses its first focusable descendant, hides the previous one and raises a change
 * event. The container's designer adds menu verbs that create a Panel or TableLayoutPanel page or
 * destroy the shown page, each inside a designer transaction. Designer selection and the shown
 * page follow each other: selecting a direct child in the designer shows it, and showing a page
 * selects it. A second designer opens a wizard's inner stacked container for editing, puts dropped
 * components into it, and lets clicks reach the wizard's Back and Next buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Utilities.CustomerControls{
    #region StackedControlContainer

    [Designer( typeof( StackedControlContainerDesigner ) )]
    public class StackedControlContainer : ContainerControl
    {
        /// <summary>
        /// The one child left visible; null before the first child is added and after the last one
        /// is removed.
        /// </summary>
        private Control selectedControl_;

        public StackedControlContainer()
        {
            SetStyle( ControlStyles.SupportsTransparentBackColor, true );
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public Control SelectedControl
        {
            get { return selectedControl_; }
            // The new child is shown and focused before the old one is hidden. Assigning the
            // current value does nothing and raises no event.
            set
            {
                if ( value != selectedControl_ )
                {
                    if ( value != null )
                    {
                        value.Visible = true;
                        FocusFirstTabIndex( value );
                    }
                    if ( selectedControl_ != null )
                        selectedControl_.Visible = false;
                    selectedControl_ = value;
                    OnSelectedControlChanged();
                }
            }
        }

        public event EventHandler SelectedControlChanged;

        protected virtual void OnSelectedControlChanged()
        {
            if ( SelectedControlChanged != null )
                SelectedControlChanged( this, EventArgs.Empty );
        }

        /// <summary>
        /// When the shown child is removed, the first remaining child is shown instead; removing
        /// the shown page of three leaves Controls[0] on display.
        /// </summary>
        protected override void OnControlRemoved( ControlEventArgs e )
        {
            base.OnControlRemoved( e );
            if ( SelectedControl == e.Control )
                SelectedControl = ( Controls.Count == 0 ? null : Controls[0] );
        }

        /// <summary>
        /// The first child added is shown; every later child starts hidden, so adding a page never
        /// changes which page is on display.
        /// </summary>
        protected override void OnControlAdded( ControlEventArgs e )
        {
            base.OnControlAdded( e );

            var newChild = e.Control;
            if ( SelectedControl == null )
                SelectedControl = newChild;
            else
                newChild.Visible = false;
        }

        /// <summary>
        /// Walks the children in collection order. A child with children of its own is searched
        /// first, and its focused descendant is returned at once. Among leaf children, the one with
        /// the lowest TabIndex that can take focus is kept, and radio buttons are skipped. So if a
        /// leaf with TabIndex 0 comes before a group holding a text box, the group's text box is
        /// still the one focused. Returns the focused control, or null if nothing qualified or
        /// Focus failed.
        /// </summary>
        private static Control FocusFirstTabIndex( Control container )
        {
            Control first = null;
            foreach ( Control child in container.Controls )
            {
                if ( child.Controls.Count > 0 )
                {
                    var firstWithFocus = FocusFirstTabIndex( child );
                    if ( firstWithFocus != null )
                        return firstWithFocus;
                }
                else if ( child.CanFocus && ( first == null || child.TabIndex < first.TabIndex ) )
                {
                    if ( !(child is RadioButton) ) // don't focus on a radio button
                        first = child;
                }
            }
            return ( first != null && first.Focus() ) ? first : null;
        }
    }

    internal class StackedControlContainerDesigner : ParentControlDesigner
    {
        private DesignerVerb removeVerb_;

        private DesignerVerbCollection verbs_;

        /// <summary>
        /// Listens in both directions: designer selection changes show a page, and page changes
        /// update the designer selection.
        /// </summary>
        public override void Initialize( IComponent component )
        {
            base.Initialize( component );

            var container = (StackedControlContainer) component;

            var selectionService = (ISelectionService) GetService( typeof( ISelectionService ) );
            if ( selectionService != null )
                selectionService.SelectionChanged += OnSelectionChanged;

            container.SelectedControlChanged += OnSelectedControlChanged;
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                var selectionService = (ISelectionService) GetService( typeof( ISelectionService ) );
                if ( selectionService != null )
                    selectionService.SelectionChanged -= OnSelectionChanged;
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Any control may be dropped into the container at design time.
        /// </summary>
        public override bool CanParent( Control control )
        {
            return true;
        }

        /// <summary>
        /// Raises the changing notification for the Controls property inside a transaction, so the
        /// designer records the edit as one step. A cancelled checkout returns without adding
        /// anything, and other checkout failures are rethrown. The transaction is committed in the
        /// finally block, even if creating or adding the control throws.
        /// </summary>
        private void AddControl( Type controlType )
        {
            var container = (StackedControlContainer) Control;

            var prop = TypeDescriptor.GetProperties( Component )["Controls"];
            var host = (IDesignerHost) GetService( typeof( IDesignerHost ) );
            if ( host != null )
            {
                DesignerTransaction ta = null;
                try
                {
                    try
                    {
                        ta = host.CreateTransaction();

                        RaiseComponentChanging( prop );
                    }
                    catch ( CheckoutException ce )
                    {
                        if ( ce == CheckoutException.Canceled )
                            return;
                        throw;
                    }

                    var control = (Control) host.CreateComponent( controlType );
                    control.Dock = DockStyle.Fill;

                    container.Controls.Add( control );
                    // Showing the new page also moves the designer selection to it, through
                    // OnSelectedControlChanged.
                    container.SelectedControl = control;

                    RaiseComponentChanged( prop, null, null );
                }
                finally
                {
                    if ( ta != null )
                        ta.Commit();
                }
            }
        }

        /// <summary>
        /// Destroys only the page currently shown. The container's OnControlRemoved then shows the
        /// first remaining page.
        /// </summary>
        private void OnRemove( object sender, EventArgs eevent )
        {
            var container = (StackedControlContainer) Component;
            if ( container == null || container.Controls.Count == 0 )
                return;

            var prop = TypeDescriptor.GetProperties( Component )["Controls"];
            var selected = container.SelectedControl;

            var host = (IDesignerHost) GetService( typeof( IDesignerHost ) );
            if ( host != null )
            {
                DesignerTransaction ta = null;
                try
                {
                    try
                    {
                        ta = host.CreateTransaction();

                        RaiseComponentChanging( prop );
                    }
                    catch ( CheckoutException ce )
                    {
                        if ( ce == CheckoutException.Canceled )
                            return;
                        throw;
                    }

                    if ( selected != null )
                        host.DestroyComponent( selected );

                    RaiseComponentChanged( prop, null, null );
                }
                finally
                {
                    if ( ta != null )
                        ta.Commit();
                }
            }
        }

        /// <summary>
        /// The verb list is built once and cached. Remove is re-enabled or disabled on every read,
        /// so it is greyed out when the container has no children.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                if ( verbs_ == null )
                {
                    verbs_ = new DesignerVerbCollection();

                    removeVerb_ = new DesignerVerb( "Remove Control", OnRemove );

                    verbs_.Add( removeVerb_ );
                    verbs_.Add( new DesignerVerb( "Add Panel", (o, e) => AddControl( typeof( Panel ) ) ) );
                    verbs_.Add( new DesignerVerb( "Add TableLayoutPanel",
                                                  (o, e) => AddControl( typeof( TableLayoutPanel ) ) ) );
                }
                removeVerb_.Enabled = ( Control.Controls.Count > 0 );

                return verbs_;
            }
        }

        /// <summary>
        /// The first selected component whose direct parent is the container becomes the shown
        /// page. The container itself, and controls nested deeper inside a page, do not switch
        /// pages.
        /// </summary>
        private void OnSelectionChanged( object sender, EventArgs e )
        {
            var ss = (ISelectionService) GetService( typeof( ISelectionService ) );
            if ( ss != null )
            {
                var components = ss.GetSelectedComponents();
                var container = (StackedControlContainer) Control;
                foreach ( var component in components )
                {
                    if ( component == container )
                        continue;

                    var control = component as Control;
                    if ( control != null && control.Parent == container )
                    {
                        container.SelectedControl = control;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// With no page shown, the container itself is selected, so the designer always has a
        /// selection.
        /// </summary>
        private void OnSelectedControlChanged( object sender, EventArgs e )
        {
            var ss = (ISelectionService) GetService( typeof( ISelectionService ) );
            if ( ss != null )
            {
                var container = (StackedControlContainer) Control;
                if ( container.SelectedControl == null )
                    ss.SetSelectedComponents( new object[] { container } );
                else
                    ss.SetSelectedComponents( new object[] { container.SelectedControl } );
            }
        }
    }

    #endregion

    #region Wizard Designer Code

    internal class Info
    {
        public Panel pageNext;
        public Panel pagePrevious;
    }

    /// <summary>
    /// The wizard's own surface accepts no children. Dropped components are given the inner stacked
    /// container as their parent, and that container is opened for design under the name "Wizard".
    /// </summary>
    internal class CustomWizardDesigner : ParentControlDesigner
    {
        private IDesignerHost designerHost_;

        public override void Initialize(IComponent component)
        {
            if (component == null)
                throw new ArgumentNullException("component");

            base.Initialize(component);
            var wiz = component as CustomWizard;
            designerHost_ = (IDesignerHost)component.Site.GetService(typeof(IDesignerHost));
            EnableDesignMode(wiz.Wizard, "Wizard");
        }

        public override int NumberOfInternalControlDesigners()
        {
            return 1;
        }

        public override bool CanParent(Control control)
        {
            return false;
        }

        /// <summary>
        /// Index 0 is the only internal designer, and the host supplies the inner container's
        /// designer for it.
        /// </summary>
        public override ControlDesigner InternalControlDesigner(int internalControlIndex)
        {
            if (internalControlIndex == 0)
                return designerHost_.GetDesigner(Wizard) as ControlDesigner;
            else
                return null;
        }

        protected override Control GetParentForComponent(IComponent component)
        {
            return Wizard;
        }

        /// <summary>
        /// Reports the inner container as the only component associated with the wizard.
        /// </summary>
        public override ICollection AssociatedComponents
        {
            get
            {
                return new ArrayList { Wizard };
            }
        }

        /// <summary>
        /// The designer passes the point in screen coordinates, so it is first converted to the
        /// wizard's client coordinates. Returning true only over the Back and Next buttons lets
        /// those respond to clicks, while the rest of the surface keeps normal designer behaviour.
        /// </summary>
        protected override bool GetHitTest(Point point)
        {
            var wizard = Control as CustomWizard;
            var pt = Control.PointToClient(point);
            return GetChildRectangle(wizard, wizard.cmdBack_).Contains(pt) || GetChildRectangle(wizard, wizard.cmdNext_).Contains(pt);
        }

        /// <summary>
        /// Adds each Location on the way up until the parent is reached, so the child must be a
        /// descendant of the parent. For example, a 75×23 button at (10,5) in a panel at (100,200)
        /// inside the wizard maps to (110,205,75,23).
        /// </summary>
        private static Rectangle GetChildRectangle(Control parent, Control child)
        {
            var rect = child.ClientRectangle;
            do
            {
                rect.Offset(child.Location);
                child = child.Parent;
            } while (child != parent);
            return rect;
        }

        /// <summary>
        /// The inner stacked container that holds the wizard's pages.
        /// </summary>
        private StackedControlContainer Wizard
        {
            get { return (Control as CustomWizard).Wizard; }
        }

    }

    #endregion
}
