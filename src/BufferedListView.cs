/*
 * A ListView that always reports DoubleBuffered as true, ignoring assignments.
 */
using System.Windows.Forms;

namespace TLBar
{
	class BufferedListView : ListView
	{
		protected override bool DoubleBuffered
		{
			get { return true; }
			set { }
		}
	}
}
