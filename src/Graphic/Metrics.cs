using System.Windows.Forms;

namespace CymeLor.Graphic
{
	/// <summary>
	/// Contains metrics relating to the painting of the design-time services
	/// managed by the Windows Forms Designer.
	/// </summary>
	internal abstract class Metrics
	{
		/// <summary>
		/// Size in pixels of a design-time handle as painted for the Windows Forms Designer.
		/// </summary>
		public const int DESIGN_HANDLE_SIZE = 8;

		/// <summary>
		/// Protected constructor on an abstract class, so the type only carries constants and
		/// cannot be created.
		/// </summary>
		protected Metrics()
		{
		}
	}
}
