/*
 * A bare component that only creates its own child container and disposes it. The second
 * constructor also registers the instance in a supplied container, so disposing that container
 * disposes it too.
 */
using System.ComponentModel;

namespace TalvoTor
{
	internal class TestComponent : System.ComponentModel.Component
	{
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		
		private System.ComponentModel.IContainer components = null;

		public TestComponent()
		{
			InitializeComponent();
		}
		public TestComponent(System.ComponentModel.IContainer container)
		{
			container.Add(this);

			InitializeComponent();
		}
	}
}
