/*
 * Tracks which ToggleButtons in Items are pushed by listening to each item's pushed and unpushed
 * events. It keeps SelectedItems in push order and raises selectionChanged. In RadioButtonList
 * mode, the default, pushing a button unpushes every other selected one. Handlers are created in
 * Initialize, which wires the Items list current at that point. Later assignments move the
 * subscriptions from the old list to the new one.
 */
using System;
using System.Silverlight;
using System.Silverlight.Presentation;
using System.Silverlight.Presentation.Controls;
using System.Silverlight.Presentation.Shapes;
using System.Silverlight.Presentation.Media;
using System.Silverlight.Presentation.Media.Animation;
using System.Silverlight.Presentation.Documents;
using Sys;
using Sys.Net;
using Sys.Preview;
using Sys.UI;
using Sys.Preview.UI;

namespace SilverlightControlToolkit
{
	public class ToggleButtonList : AgComponent
	{
		private EventHandler m_onItemPushedHandler;
		private EventHandler m_onItemUnPushedHandler;
		private ArrayList m_items;
		private ArrayList m_selectedItems;
		private ToggleButtonListBehavior m_behavior;
		/// <summary>
		/// True only while OnItemPushed is unpushing other buttons, so OnItemUnPushed skips its
		/// event and one push raises one selectionChanged.
		/// </summary>
		private bool m_isRadioPushing;
		
		public ArrayList Items {
			get { return m_items; }
			
			set {
				if (m_items != value) {
					ArrayList oldValue = m_items;
					m_items = value;
					RaisePropertyChanged("items");
					if (IsInitialized) {
						// Before Initialize the handler delegates do not exist yet, so wiring is
						// deferred to it.
						InitItems(oldValue, value);
					}
				}
			}
		}

		public ArrayList SelectedItems {
			get { return m_selectedItems; }
		}

		public void add_selectionChanged(EventHandler handler) {
			Events.AddHandler("selectionChanged", handler);
		}

		public void remove_selectionChanged(EventHandler handler) {
			Events.RemoveHandler("selectionChanged", handler);
		}

		public ToggleButtonListBehavior Behavior {
			get { return m_behavior; }
			
			set {
				if (m_behavior != value) {
					m_behavior = value;
					RaisePropertyChanged("behavior");
				}
			}
		}
		
		public ToggleButtonList()
		{
			m_selectedItems = new ArrayList();
			m_behavior = ToggleButtonListBehavior.RadioButtonList;
		}
		
		public override void Initialize()
		{
			base.Initialize();
			m_onItemPushedHandler = OnItemPushed;
			m_onItemUnPushedHandler = OnItemUnPushed;
			InitItems(null, Items);
		}
		
		private void OnItemPushed(object sender, EventArgs args)
		{
			if (Behavior == ToggleButtonListBehavior.RadioButtonList) {
				// Set flag to indicate we are in the process of pushing
				// a button so that we don't trigger an update twice in
				// case a button is pushed and another automatically
				// depressed
				m_isRadioPushing = true;

				// Clone list
				ArrayList list = ArrayList.Clone(m_selectedItems);
				// Iterating a copy matters because each IsPushed = false re-enters OnItemUnPushed,
				// which removes from m_selectedItems during the loop.
				for (int i = 0; i < list.Length; i++) {
					if (list[i] != sender) {
						((ToggleButton)list[i]).IsPushed = false;
					}
				}
				
				m_isRadioPushing = false;
			}	
			// Example: with A selected, pushing B quietly unpushes and removes A, then adds B,
			// giving [B] and one event.
			m_selectedItems.Add(sender);
			
			EventHandler onSelectionChanged = (EventHandler)Events.GetHandler("selectionChanged");
			if (onSelectionChanged != null) {
				onSelectionChanged(this, EventArgs.Empty);
			}				
		}
		
		private void OnItemUnPushed(object sender, EventArgs args)
		{
			// Removal also runs during a radio push, so the list is updated before the new sender
			// is added.
			m_selectedItems.Remove(sender);

			// If we are pushing a button (which caused this method to be called)
			// we don't raise the event since it will be raised in the OnItemPushed
			if (!m_isRadioPushing) {			
				EventHandler onSelectionChanged = (EventHandler)Events.GetHandler("selectionChanged");
				if (onSelectionChanged != null) {
					onSelectionChanged(this, EventArgs.Empty);
				}				
			}
		}

		private void InitItems(ArrayList oldItems, ArrayList newItems)
		{
			// Cleanup old items
			if (oldItems) {
				// Old items are unsubscribed with the same delegates, so they stop notifying this
				// list.
				for (int i = 0; i < oldItems.Length; i++) {
					ToggleButton item = (ToggleButton)oldItems[i];
					item.remove_pushed(m_onItemPushedHandler);
					item.remove_unpushed(m_onItemUnPushedHandler);
				}
			}
			// Init new
			if (newItems) {
				for (int i = 0; i < newItems.Length; i++) {
					ToggleButton item = (ToggleButton)newItems[i];
					item.add_pushed(m_onItemPushedHandler);
					item.add_unpushed(m_onItemUnPushedHandler);
				}
			}
		}
	}
}
