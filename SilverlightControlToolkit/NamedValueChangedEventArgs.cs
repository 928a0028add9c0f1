/*
 * Event arguments for a change to a named value, carrying the name with its old and new values.
 * The fields are public and start unset, so whoever raises the event fills them in.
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
	public class NamedValueChangedEventArgs : EventArgs
	{
		public string Name;
		public object OldValue;
		public object NewValue;

		public NamedValueChangedEventArgs()
		{
		}
	}
}
