using System;
using System.Collections.Generic;

namespace Alletor.Crystal.Controls
{
	/// <summary>The selected items after a change; null when nothing can be selected.</summary>
	public class CrystalSelectionChangedEventArgs : EventArgs
	{
		public CrystalSelectionChangedEventArgs(List<CrystalImageItem> selectedItems)
		{
			SelectedItems = selectedItems;
		}

		public List<CrystalImageItem> SelectedItems { get; private set; }
	}
}
