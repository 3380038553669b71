/*
 * Wraps one source item as the data context of a template checkbox. Text supplies the label
 * string, IsSelected is bound two-way to the check state, and PropertyChanged tells the bindings
 * when either changes. Nodes start selected, since m_isSelected begins true.
 */
using System.ComponentModel;

namespace TordaNex.Controls.Common
{
	/// <summary>
	/// This is the class which contains the details of each item in the list
	/// </summary>
	public class Node : INotifyPropertyChanged
	{
		/// <summary>
		/// m_item is the actual item that is passed in the ItemSource
		/// </summary>
		private object m_item = null;

		/// <summary>
		/// m_text is the string representation of the item ine the collection passed
		/// </summary>
		private object m_text = null;

		/// <summary>
		/// m_isSelected determines whether the node is selected in the multiselectcombobox or not
		/// </summary>
		private bool m_isSelected = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="Node" /> class.
		/// </summary>
		/// <param name="item">The item.</param>
		public Node(object item)
		{
			this.Item = item;
		}

		/// <summary>
		/// Gets or sets the item.
		/// </summary>
		/// <value>The item.</value>
		public object Item
		{
			get
			{
				return this.m_item;
			}
			set
			{
				this.m_item = value;
				this.NotifyPropertyChanged("Item");
				// Text is derived from Item, so its bindings are notified too.
				this.NotifyPropertyChanged("Text");
			}
		}

		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <value>The text.</value>
		public object Text
		{
			get
			{
				if (this.Item != null)
				{
					return this.Item.ToString();
				}
				// A null item shows as an empty label.
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is selected.
		/// </summary>
		/// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
		public bool IsSelected
		{
			get
			{
				return this.m_isSelected;
			}
			set
			{
				this.m_isSelected = value;
				// Raised on every assignment, even one that keeps the same value, so each bulk
				// loop in the control notifies every checkbox.
				this.NotifyPropertyChanged("IsSelected");
			}
		}


		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
 
		/// <summary>
		/// Notifies the property changed.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected void NotifyPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			// Returns the same string as Text, so a Node prints like its item.
			return this.Text.ToString();
		}
	}
}
