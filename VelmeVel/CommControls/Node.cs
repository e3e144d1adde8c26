/*
 * Represents a titled, selectable item for data binding. Assigning Title or IsSelected raises
 * PropertyChanged with that property's name, so bound views refresh; Id is a plain property and
 * raises no event.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.CommControls
{
	public class Node : INotifyPropertyChanged
	{
		private string _title;
		public string Title
		{
			get
			{
				return this._title;
			}
			set
			{
				this._title = value;
				// The event is raised on every assignment, even when the new value equals the old
				// one.
				this.NotifyPropertyChanged("Title");
			}
		}

		private bool _isSelected;
		public bool IsSelected
		{
			get
			{
				return this._isSelected;
			}
			set
			{
				this._isSelected = value;
				this.NotifyPropertyChanged("IsSelected");
			}
		}

		public Node(string title)
		{
			this.Title = title;
		}
		public string Id { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged(string propertyName)
		{
			// With no subscribers the event field is null, so it is checked before invoking.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
