/*
 * Keeps a list of Node wrappers as the inner ComboBox's items, one for each distinct item text
 * from ItemsSource, and keeps three things in step: each node's IsSelected flag (bound to a
 * template checkbox), the SelectedItems string list, and the Text shown by the overlay TextBlock.
 * A checkbox click flows from the node flags to SetSelectedItems, then to the SelectedItems
 * callback (SelectNodes, then SetText). An outside assignment to SelectedItems enters at that
 * callback. A select-all entry exists only when the source supplies an item whose text equals
 * m_selectAllTranslated; the control never adds one itself. The ComboBox's own single selection is
 * cleared at once, so only the checkboxes hold state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace TordaNex.Controls.Common
{
	/// <summary>
	/// Interaction logic for MultiSelectComboBox.xaml
	/// </summary>
	public partial class MultiSelectComboBox : UserControl
	{
		/// <summary>
		/// Shown as Text whenever the select-all text is among SelectedItems, and used as the
		/// starting Text and DefaultText; the untranslated label is used when no Localizer is
		/// current.
		/// </summary>
		private string m_allTranslated = TordaNex.Utilities.Localization.Localizer.Current != null
			? $"({TordaNex.Utilities.Localization.Localizer.Current.LocalizeString("All", "All")})"
			: "(All)";
		/// <summary>
		/// Compared by exact text against each item's ToString to find the select-all entry, so the
		/// source must produce this same localized string, parentheses included, for that entry to
		/// be recognised.
		/// </summary>
		private string m_selectAllTranslated = TordaNex.Utilities.Localization.Localizer.Current != null
			? $"({TordaNex.Utilities.Localization.Localizer.Current.LocalizeString("SelectAll", "Select all")})"
			: "(Select all)";
		/// <summary>
		/// Created in the constructor and never replaced, so the other methods enumerate it without
		/// a null check; DisplayInControl only ever adds to it.
		/// </summary>
		private ObservableCollection<Node> m_nodeList = null;
		/// <summary>
		/// Initializes a new instance of the <see cref="MultiSelectComboBox" /> class.
		/// </summary>
		public MultiSelectComboBox()
		{
			this.InitializeComponent();
			m_nodeList = new ObservableCollection<Node>();
			// Text starts as the All label, so the closed box reads that label before any items
			// arrive.
			this.Text = this.m_allTranslated;
			this.DefaultText = this.m_allTranslated;
			// The handler clears the inner ComboBox's selection, leaving the checkboxes rather
			// than SelectedItem to carry the choice.
			this.MultiSelectCombo.SelectionChanged += this.MultiSelectCombo_SelectionChanged;
			this.MultiSelectCombo.DropDownClosed += this.MultiSelectCombo_OnDropDownClosed;
		}

		private void MultiSelectCombo_OnDropDownClosed(object sender, EventArgs e)
		{
			// Closing the box with nothing chosen reverts to everything. Both calls are queued at
			// the same priority, so the ticking runs before SetText. Only the node flags change
			// here; SelectedItems stays null or empty, so SetText ends on DefaultText.
			if (sender == MultiSelectCombo && TordaNex.Utilities.Common.Collections.XIEnumerable.IsNullOrEmpty(this.SelectedItems))
			{
				this.Dispatcher.BeginInvoke(new Action(() => {
					this.SelectAllNodes();
				}));
				this.Dispatcher.BeginInvoke(new Action(() => {
					this.SetText();
				}));
			}
		}

		private void MultiSelectCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Marks the event handled so it does not bubble to parent elements.
			e.Handled = true;
			if (sender == this.MultiSelectCombo)
			{
				// Clearing SelectedItem raises SelectionChanged again with nothing selected, and
				// that second call takes the else branch and refreshes the text.
				if (MultiSelectCombo.SelectedItem != null)
				{
					MultiSelectCombo.SelectedItem = null;
				}
				else
				{
					// Deferred until the current selection change has finished processing.
					this.Dispatcher.BeginInvoke(new Action(() => {
						this.SetText();
					}));
				}
			}
		}
		#region DependancyProperties
		/// <summary>
		/// The items source property
		/// </summary>
		public static readonly DependencyProperty ItemsSourceProperty =
		  DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(MultiSelectComboBox),
		  new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnItemsSourceChanged)));

		/// <summary>
		/// Gets or Sets the items source.
		/// </summary>
		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		/// <summary>
		/// The selected items property
		/// </summary>
		public static readonly DependencyProperty SelectedItemsProperty =
		 DependencyProperty.Register("SelectedItems", typeof(IEnumerable<string>), typeof(MultiSelectComboBox),
		 new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnSelectedItemsChanged)));

		/// <summary>
		/// Gets or Sets the SelectedItems
		/// </summary>
		public IEnumerable<string> SelectedItems
		{
			get { return (IEnumerable<string>)GetValue(SelectedItemsProperty); }
			set { SetValue(SelectedItemsProperty, value); }
		}

		/// <summary>
		/// Gets or Sets Text
		/// </summary>
		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		/// <summary>
		/// Gets or Sets the Default Text when Text is Empty
		/// </summary>
		public string DefaultText
		{
			get { return (string)GetValue(DefaultTextProperty); }
			set { SetValue(DefaultTextProperty, value); }
		}


		/// <summary>
		/// ValuePropertyName
		/// </summary>
		public string ValuePropertyName
		{
			get { return (string)GetValue(ValuePropertyNameProperty); }
			set { SetValue(ValuePropertyNameProperty, value); }
		}

		/// <summary>
		/// The text property
		/// </summary>
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(MultiSelectComboBox), new UIPropertyMetadata(string.Empty));

		/// <summary>
		/// The default text property
		/// </summary>
		public static readonly DependencyProperty DefaultTextProperty =
			DependencyProperty.Register("DefaultText", typeof(string), typeof(MultiSelectComboBox), new UIPropertyMetadata(string.Empty));

		/// <summary>
		/// The value property name property
		/// </summary>
		public static readonly DependencyProperty ValuePropertyNameProperty =
			DependencyProperty.Register("ValuePropertyName", typeof(string), typeof(MultiSelectComboBox), new UIPropertyMetadata(string.Empty));

		/// <summary>
		/// Forwards to the inner ComboBox; assigning a template replaces the one that binds
		/// IsSelected and wires CheckBox_Click.
		/// </summary>
		public DataTemplate ItemTemplate
		{
			get { return this.MultiSelectCombo.ItemTemplate; }
			set { this.MultiSelectCombo.ItemTemplate = value; }
		}
		#endregion
		
		/// <summary>
		/// Invoked whenever the effective value of any dependency property on this <see cref="FrameworkElement" /> has been updated. The specific dependency property that changed is reported in the event data.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// A new source adds nodes and then recomputes the text. SetText runs here even though
			// DisplayInControl may already have run it, which covers a null or empty source, where
			// DisplayInControl does nothing.
			var control = (MultiSelectComboBox)d;
			control.DisplayInControl();
			control.SetText();
		}

		/// <summary>
		/// Invoked whenever the effective value of any dependency property on this <see cref="FrameworkElement" /> has been updated. The specific dependency property that changed is reported in the event data.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (MultiSelectComboBox)d;
			// Every assignment, including the new List built by SetSelectedItems, re-derives the
			// checkbox flags from the strings and then the text.
			control.SelectNodes();
			control.SetText();
		}

		private static void OnFilterValuesUpdated(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (MultiSelectComboBox)d;
			control.SelectNodes();
			control.SetText();
		}

		/// <summary>
		/// Handles the Click event of the checkbox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void CheckBox_Click(object sender, RoutedEventArgs e)
		{
			var checkBox = (CheckBox)sender;
			// By the time Click fires, the TwoWay binding has already written the new check state
			// into the node.
			if ((checkBox.DataContext as Node).Item.ToString() == this.m_selectAllTranslated)
			{
				// Ticking or unticking select-all copies its state to every node.
				if (checkBox.IsChecked.Value)
				{
					foreach (var node in this.m_nodeList)
					{
						node.IsSelected = true;
					}
				}
				else
				{
					foreach (var node in this.m_nodeList)
					{
						node.IsSelected = false;
					}
				}
			}
			else if (!TordaNex.Utilities.Common.Collections.XIEnumerable.IsNullOrEmpty(this.m_nodeList) && this.m_nodeList.Any(i => i.Item.ToString() == this.m_selectAllTranslated))
			{
				// Any other click re-derives select-all, which is ticked only when no other node
				// is unticked. For example, with (Select all), A, B and C where A and B are
				// ticked, ticking C ticks select-all, and unticking B afterwards unticks it.
				if (this.m_nodeList.Any(i => i.Item.ToString() != this.m_selectAllTranslated && i.IsSelected == false) == false && this.m_nodeList.Any(i => i.Item.ToString() == this.m_selectAllTranslated))
				{
					this.m_nodeList.FirstOrDefault(i => i.Item.ToString() == this.m_selectAllTranslated).IsSelected = true;
				}
				else
				{
					this.m_nodeList.FirstOrDefault(i => i.Item.ToString() == this.m_selectAllTranslated).IsSelected = false;
				}
			}

			// Writing SelectedItems fires its callback, which re-runs SelectNodes and SetText, and
			// then SetText runs once more here.
			this.SetSelectedItems();
			this.SetText();
		}

		/// <summary>
		/// Selects the nodes.
		/// </summary>
		private void SelectNodes()
		{
			// A select-all text anywhere in SelectedItems, matched ignoring case, ticks every node
			// whatever the other strings are.
			if (TordaNex.Utilities.Common.Collections.XIEnumerable.IsNullOrEmpty(this.SelectedItems) == false && this.SelectedItems.Any(s => s != null && s.Equals(this.m_selectAllTranslated, StringComparison.OrdinalIgnoreCase)) && !TordaNex.Utilities.Common.Collections.XIEnumerable.IsNullOrEmpty(this.m_nodeList))
			{
				foreach (var node in this.m_nodeList)
				{
					node.IsSelected = true;
				}
			}
			else
			{
				foreach (var node in this.m_nodeList)
				{
					// Matching is by item text and ignores case, so the list ["a"] ticks a node
					// whose item prints as "A". Nodes with no matching string are unticked, and an
					// empty SelectedItems unticks them all.
					if (TordaNex.Utilities.Common.Collections.XIEnumerable.IsNullOrEmpty(this.SelectedItems) == false && this.SelectedItems.Any(s => s != null && s.Equals(node.Item.ToString(), StringComparison.OrdinalIgnoreCase)))
					{
						node.IsSelected = true;
					}
					else
					{
						node.IsSelected = false;
					}
				}
				// When every ordinary node ended up ticked, select-all is ticked too, so a list
				// naming all items without the select-all text still shows that entry checked.
				if (this.m_nodeList.Any(i => i.Item.ToString() != this.m_selectAllTranslated && i.IsSelected == false) == false && this.m_nodeList.Any(i => i.Item.ToString() == this.m_selectAllTranslated))
				{
					this.m_nodeList.FirstOrDefault(i => i.Item.ToString() == this.m_selectAllTranslated).IsSelected = true;
				}
			}
		}

		/// <summary>
		/// Ticks every node, select-all included, without writing SelectedItems.
		/// </summary>
		private void SelectAllNodes()
		{
			if (!TordaNex.Utilities.Common.Collections.XIEnumerable.IsNullOrEmpty(this.m_nodeList))
			{
				foreach (var node in this.m_nodeList)
				{
					node.IsSelected = true;
				}
			}
		}

		/// <summary> 
		/// Sets the selected items.
		/// </summary>
		private void SetSelectedItems()
		{
			if (this.m_nodeList != null)
			{
				// When select-all is ticked, every node's text goes into the list, the select-all
				// text included. SetText then shows the All label, and SelectNodes reads that text
				// as a request to tick all.
				if (this.m_nodeList.Any(i => i.Item.ToString() == this.m_selectAllTranslated && i.IsSelected))
				{
					// A new List is assigned each time, so the property always sees a changed
					// value and its callback runs.
					SelectedItems = new List<string>(this.m_nodeList.Select(n => n.Item.ToString()));
				}
				else
				{
					SelectedItems = new List<string>(this.m_nodeList.Where(n => n.IsSelected).Select(n => n.Item.ToString()));
				}
			}
		}

		/// <summary>
		/// Displays items in control.
		/// </summary>
		private void DisplayInControl()
		{
			// A null or empty source leaves the existing nodes and combo items untouched.
			if (TordaNex.Utilities.Common.Collections.XIEnumerable.IsNullOrEmpty(this.ItemsSource) == false)
			{
				foreach (var item in this.ItemsSource)
				{
					// Items are keyed by text: an item whose ToString matches an existing node is
					// skipped, and nodes for items absent from the new source are kept.
					if (this.m_nodeList.Any(n => n.Item.ToString() == item.ToString()) == false)
					{
						// New nodes start ticked, so items added while SelectedItems is empty
						// appear checked.
						Node node = new Node(item);
						this.m_nodeList.Add(node);
					}
				}
				this.MultiSelectCombo.ItemsSource = this.m_nodeList;
				// When SelectedItems holds strings, they decide every node again; otherwise the
				// existing flags stay.
				if (TordaNex.Utilities.Common.Collections.XIEnumerable.IsNullOrEmpty(this.SelectedItems) == false)
				{
					this.SelectNodes();
				}
				this.SetText();
			}
		}

		/// <summary>
		/// Sets the text.
		/// </summary>
		private void SetText()
		{
			if (this.SelectedItems != null)
			{
				StringBuilder displayText = new StringBuilder();
				int count = 0;
				foreach (string item in this.SelectedItems)
				{
					//if multiple items are selected including all and select all then only show all
					if (item == this.m_selectAllTranslated)
					{
						// A select-all text anywhere in the list discards what was built so far
						// and shows only the All label, with no count.
						displayText = new StringBuilder();
						displayText.Append(this.m_allTranslated);
						count = 0;
						break;
					}

					// Only the first item's text is shown; the others are only counted.
					count++;
					if (count == 1)
					{
						displayText.Append(item);
					}
				}
				if (count > 1)
				{
					// For example, SelectedItems A, B, C gives "A (+2)", and a single item shows
					// just its own text.
					displayText.Append(" (+" + (count - 1) + ")");
				}
				this.Text = displayText.ToString();
			}
			// An empty result, such as one from an empty SelectedItems, falls back to DefaultText.
			// When SelectedItems is null, the existing Text is kept unless it is empty.
			if (TordaNex.Utilities.Common.Collections.XIEnumerable.IsNullOrEmpty(this.Text))
			{
				this.Text = this.DefaultText;
			}
		}
	}
}
