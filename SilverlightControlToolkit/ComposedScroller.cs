/*
 * Groups several IScroller objects so they share one ScrollContainer. Setting ScrollContainer
 * passes the container on to each scroller in the array. Setting Scrollers gives each new scroller
 * the current container, so the two properties can be assigned in either order. A null array is
 * allowed in both setters.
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
using Sys.Serialization;
using Sys.Timers;
using Sys.Preview;
using Sys.UI;
using Sys.Preview.UI;

namespace SilverlightControlToolkit
{
	public class ComposedScroller : IScroller
	{
		private ScrollContainer m_scrollContainer;
		private IScroller[] m_scrollers;

		///<field name="ScrollContainer" type="SilverlightControlToolkit.ScrollContainer">
		///</field>
		public ScrollContainer ScrollContainer {
			get { return m_scrollContainer; }
			
			set {
				m_scrollContainer = value;
				if (m_scrollers != null) {
					for (int i = 0; i < m_scrollers.Length; i++) {
						m_scrollers[i].ScrollContainer = value;
					}
				}
			}
		}
		
		///<field name="Scrollers" type="Array" elementType="SilverlightControlToolkit.IScroller">
		///</field>
		public IScroller[] Scrollers {
			get { return m_scrollers; }
			
			set {
				m_scrollers = value;
				if (m_scrollers != null) {
					for (int i = 0; i < m_scrollers.Length; i++) {
						// Scrollers assigned before any container get null here and pick up the
						// container once ScrollContainer is set.
						m_scrollers[i].ScrollContainer = ScrollContainer;
					}
				}
			}
		}
		
		public ComposedScroller()
		{
		}
	}
}
