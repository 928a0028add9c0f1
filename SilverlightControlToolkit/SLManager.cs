using System.DHTML;
using System.Silverlight;
using System.Silverlight.Presentation;
using System.Silverlight.Presentation.Controls;
using System.Silverlight.Presentation.Media;
using System.Silverlight.Presentation.Media.Animation;
using Sys;
using Sys.Net;
using Sys.Serialization;
using Sys.Timers;
using Sys.Preview;
using Sys.UI;
using Sys.Preview.UI;

namespace SilverlightControlToolkit
{
	/// <summary>
	/// A client wrapper instantiating a Silverlight control. This is as
	/// close as possible to the code that is necessary to perform the same
	/// in managed code. Behaviors can derive from this class or use it via
	/// containment to easily instantiate Silverlight from managed code.
	/// </summary>
	public class SLManager : Behavior
	{
		private ControlLoadCallback m_loadCallback;
		private ControlErrorCallback m_errorCallback;
		private SilverlightControl m_plugin;
		private double m_width;
		private double m_height;
		private string m_xamlPath;
		
		///<field name="Plugin" type="Sys.Silverlight.SilverlightControl">
		///The silverlight Plugin control instance.
		///</field>
		public SilverlightControl Plugin {
			get { return m_plugin; }
		}

		public SLManager(DOMElement host) : base(host) 
		{
		}
		/// <summary>
		/// Specifies the desired width of the Silverlight control. Must be set before initializing
		/// the control. Does not perform any action if set after Silverlight has already been
		/// initialized.
		/// </summary>
		public double Width {
			get { return m_width; }
			set { m_width = value; }
		}

		/// <summary>
		/// Specifies the desired height of the Silverlight control. Must be set before initializing
		/// the control. Does not perform any action if set after Silverlight has already been
		/// initialized.
		/// </summary>
		public double Height {
			get { return m_height; }
			set { m_height = value; }
		}
		
		/// <summary>
		/// Specifies the path to the XAML on the server that should be loaded by the control. You
		/// can also specify embedded XAML code from an Html element. Must be set before initializing
		/// the control. Does not perform any action if set after Silverlight has already been
		/// initialized.
		/// </summary>
		public string XamlPath {
			get { return m_xamlPath; }
			set { m_xamlPath = value; }
		}
		

		/// <summary>
		/// Callback fired when the Silverlight control has been successfully loaded. Use this
		/// callback to get a reference to objects in the content via Plugin.Content.FindName.
		/// It is invoked after the XAML file content has been loaded. Override this method in
		/// a deriving class to implement the functionality (adding the base call will make the
		/// sample simple to port to C#).
		/// </summary>
		/// <remarks>
		/// VS Super Intellisense: Sys.Silverlight.SilverlightControl
		/// </remarks>
		public virtual void OnSilverlightLoaded(SilverlightControl slControl, object args) 
		{
		}

		/// <summary>
		/// Callback fired when the silverlight has encountered and error and wants to notify the 
		/// developer. Override this method in a deriving class to implement the functionality
		/// </summary>
		public virtual void OnSilverlightError(SilverlightControl slControl, ControlError args) 
		{
		}

		/// <summary>
		/// Width, Height and XamlPath are read only here; changes made afterwards have no effect.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			// The callbacks are the virtual methods, so a subclass override receives the load and
			// error notifications.
			m_loadCallback = OnSilverlightLoaded;
			m_errorCallback = OnSilverlightError;
			ControlParameters cp = new ControlParameters(XamlPath, Element);
			cp.windowless = true;
			// For example Width 400 and Height 300 give "width:400px; height:300px;".
			cp.style = "width:" + Width + "px; height:" + Height + "px;";
			m_plugin = ControlFactory.CreateSilverlight(cp, m_loadCallback, m_errorCallback);						
		}
		
	}
}
