/*
 * Tracks a set of ToggleButtons and keeps SelectedItems, the pushed buttons in push order, raising
 * selectionChanged when it changes. Initialize creates the two handlers and subscribes them to
 * every button in Items. Replacing Items afterwards moves the subscriptions from the old list to
 * the new one. In the default RadioButtonList behavior a push unpushes every other selected
 * button, so only the pushed one stays selected.
 */
using System.Silverlight.Presentation;

namespace GARRITRO
{
	public class ToggleButtonList : AgComponent
	{
		private Sys.EventHandler m_onItemPushedHandler;
		private Sys.EventHandler m_onItemUnPushedHandler;
		private System.ArrayList m_items;
		private System.ArrayList m_selectedItems;
		private ToggleButtonListBehavior m_behavior;
		/// <summary>
		/// True while radio mode unpushes other buttons, so their unpushed events update
		/// SelectedItems without each raising selectionChanged.
		/// </summary>
		private bool m_isRadioPushing;

		public System.ArrayList Items
		{
			get
			{
				return m_items;
			}
			set
			{
				if (m_items != value)
				{
					var prev = m_items;
					m_items = value;
					
					this.RaisePropertyChanged("items");
					
					// Before initialization the handlers do not exist yet; Initialize wires
					// whatever Items holds at that point.
					if (this.IsInitialized)
					{
						this.InitItems(prev, value);
					}
				}
			}
		}

		public System.ArrayList SelectedItems
		{
			get { return m_selectedItems; }
		}

		public void add_selectionChanged(Sys.EventHandler handler)
		{
			this.Events.AddHandler("selectionChanged", handler);
		}

		public void remove_selectionChanged(Sys.EventHandler handler)
		{
			this.Events.RemoveHandler("selectionChanged", handler);
		}

		public ToggleButtonListBehavior Behavior
		{
			get
			{
				return m_behavior;
			}
			set
			{
				if (m_behavior != value)
				{
					m_behavior = value;

					this.RaisePropertyChanged("behavior");
				}
			}
		}
        
		public ToggleButtonList()
		{
			m_selectedItems = new System.ArrayList();
			m_behavior = ToggleButtonListBehavior.RadioButtonList;
		}

		public override void Initialize()
		{
			base.Initialize();

			m_onItemPushedHandler = new Sys.EventHandler(this.OnItemPushed);
			m_onItemUnPushedHandler = new Sys.EventHandler(this.OnItemUnPushed);

			this.InitItems(null, this.Items);
		}
        
		private void OnItemPushed(object sender, Sys.EventArgs args)
		{
			if (this.Behavior == ToggleButtonListBehavior.RadioButtonList)
			{
				m_isRadioPushing = true;

				// Loops over a copy because each forced unpush runs OnItemUnPushed, which removes
				// from m_selectedItems during the loop.
				var selectedItems = System.ArrayList.Clone(m_selectedItems);
				
				for (var i = 0; i < selectedItems.Length; i++)
				{
					if (selectedItems[i] != sender)
					{
						((GARRITRO.ToggleButton) selectedItems[i]).IsPushed = false;
					}
				}

				m_isRadioPushing = false;
			}

			// Example: with SelectedItems [A], pushing B in radio mode unpushes and silently
			// removes A, then adds B, giving [B] and a single selectionChanged.
			System.ArrayList.Add(m_selectedItems, sender);
			
			this.RaiseEvent("selectionChanged");
		}

		private void OnItemUnPushed(object sender, Sys.EventArgs args)
		{
			System.ArrayList.Remove(m_selectedItems, sender);
			
			if (!m_isRadioPushing)
			{
				this.RaiseEvent("selectionChanged");
			}
		}
		
		private void InitItems(System.ArrayList oldItems, System.ArrayList newItems)
		{
			// A null list on either side is skipped, so setting Items to null only detaches the
			// old buttons.
			if (oldItems != null)
			{
				for (var i = 0; i < oldItems.Length; i++)
				{
					var item = ((GARRITRO.ToggleButton) oldItems[i]);
					item.remove_pushed(m_onItemPushedHandler);
					item.remove_unpushed(m_onItemUnPushedHandler);
				}
			}

			if (newItems != null)
			{
				for (var i = 0; i < newItems.Length; i++)
				{
					var item = ((GARRITRO.ToggleButton) newItems[i]);
					item.add_pushed(m_onItemPushedHandler);
					item.add_unpushed(m_onItemUnPushedHandler);
				}
			}
		}
	}
}
