/*
 * Attaches button behaviour to an element: four storyboards, for mouse enter, leave, press and
 * release, are each found by name or built from a XAML template, and are played by the mouse
 * handlers. Initialize fills in default names, resolves each storyboard, then stores four handler
 * delegates and attaches them. Dispose later detaches those same delegates. The handlers share two
 * flags, pressed and pointer-inside, which pick the storyboard to play and decide whether a
 * release raises the "click" handlers stored in Events. Setting a name or template before
 * Initialize only stores the text; setting it afterwards resolves it at once.
 */
using System;
using System.Silverlight;
using System.Silverlight.Presentation;
using System.Silverlight.Presentation.Controls;
using System.Silverlight.Presentation.Shapes;
using System.Silverlight.Presentation.Media;
using System.Silverlight.Presentation.Media.Animation;
using System.Silverlight.Presentation.Animation;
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
	/// <summary>
	/// Plays a storyboard on enter, leave, press and release, and raises click only when the press
	/// is released over the element.
	/// </summary>
	public class Button : AgBehavior
	{
		/// <summary>
		/// Storyboard names used for FindName; Initialize replaces a null or empty one with the
		/// element name plus a suffix, so names set before Initialize are kept.
		/// </summary>
		private string m_mouseEnterName;
		private string m_mouseLeaveName;
		private string m_mouseDownName;
		private string m_mouseUpName;
		/// <summary>
		/// Template XAML as assigned, before placeholder substitution; a non-empty template at
		/// Initialize is used instead of the name.
		/// </summary>
		private string m_mouseEnterTemplate;
		private string m_mouseLeaveTemplate;
		private string m_mouseDownTemplate;
		private string m_mouseUpTemplate;
		/// <summary>
		/// Storyboards the handlers play; each stays null when neither the lookup nor the template
		/// produced one, and each handler tests it before calling Begin.
		/// </summary>
		private Storyboard m_mouseEnterAnim;
		private Storyboard m_mouseLeaveAnim;
		private Storyboard m_mouseDownAnim;
		private Storyboard m_mouseUpAnim;
		/// <summary>
		/// The delegate instances created in Initialize; Dispose passes them back to
		/// RemoveEventListener.
		/// </summary>
		private MouseEventHandler m_mouseEnterHandler;
		private MouseEventHandler m_mouseLeaveHandler;
		private MouseEventHandler m_mouseDownHandler;
		private MouseEventHandler m_mouseUpHandler;
		/// <summary>
		/// True from a left press on the element until OnMouseUp handles the next release.
		/// </summary>
		private bool m_isMouseDown;
		/// <summary>
		/// True between enter and leave; at release it decides between a click and a leave
		/// animation.
		/// </summary>
		private bool m_isMouseInner;
		
		/// <summary>
		/// Before initialization only the name is stored and the lookup happens in Initialize;
		/// after it, a failed lookup keeps the old name and storyboard.
		/// </summary>
		public string MouseEnterAnimName {
			get {
				return m_mouseEnterName;
			}
			set {
				// Assigning the current name again does nothing, so no repeated lookup happens.
				if (value != m_mouseEnterName) {
					if (IsInitialized) {
						try {
							m_mouseEnterAnim = (Storyboard)Plugin.Content.FindName(value);
							m_mouseEnterName = value;
						}
						catch {
							Debug.Trace("MouseEnterAnimName_set failed");
						}
					}
					else {
						m_mouseEnterName = value;
					}
				}
			}
		}
		
		/// <summary>
		/// Same rules as MouseEnterAnimName, for the leave storyboard.
		/// </summary>
		public string MouseLeaveAnimName {
			get {
				return m_mouseLeaveName;
			}
			set {
				if (value != m_mouseLeaveName) {
					if (IsInitialized) {
						try {
							m_mouseLeaveAnim = (Storyboard)Plugin.Content.FindName(value);
							m_mouseLeaveName = value;
						}
						catch {
							Debug.Trace("MouseLeaveAnimName_set failed");
						}
					}
					else {
						m_mouseLeaveName = value;
					}
				}
			}
		}

		/// <summary>
		/// Same rules as MouseEnterAnimName, for the press storyboard.
		/// </summary>
		public string MouseDownAnimName {
			get {
				return m_mouseDownName;
			}
			set {
				if (value != m_mouseDownName) {
					if (IsInitialized) {
						try {
							m_mouseDownAnim = (Storyboard)Plugin.Content.FindName(value);
							m_mouseDownName = value;
						}
						catch {
							Debug.Trace("MouseDownAnimName_set failed");
						}
					}
					else {
						m_mouseDownName = value;
					}
				}
			}
		}
		
		/// <summary>
		/// Same rules as MouseEnterAnimName, for the release storyboard.
		/// </summary>
		public string MouseUpAnimName {
			get {
				return m_mouseUpName;
			}
			set {
				if (value != m_mouseUpName) {
					if (IsInitialized) {
						try {
							m_mouseUpAnim = (Storyboard)Plugin.Content.FindName(value);
							m_mouseUpName = value;
						}
						catch {
							Debug.Trace("MouseUpAnimName_set failed");
						}
					}
					else {
						m_mouseUpName = value;
					}
				}
			}
		}

		/// <summary>
		/// Template XAML gets $targetname$ replaced by the element name and $name$ by one generated
		/// name, then is parsed and added to the element's resources. A parse failure leaves the
		/// previous template and storyboard in place.
		/// </summary>
		public string MouseEnterTemplate {
			get {
				return m_mouseEnterTemplate;
			}
			set {
				// An unchanged template is neither parsed again nor added to the resources a
				// second time.
				if (value != m_mouseEnterTemplate) {
					if (IsInitialized) {
						try {
							// Interpolation
							string xaml = value;
							// Repeats until no placeholder is left; for an element named "ok",
							// each "$targetname$" becomes "ok".
							while (xaml.IndexOf("$targetname$") != -1) {
								xaml = xaml.Replace("$targetname$", Element.Name);
							}
							// One name is generated per assignment, so every "$name$" in this
							// template receives the same value.
							string name = GenerateName(Plugin);
							while (xaml.IndexOf("$name$") != -1) {
								xaml = xaml.Replace("$name$", name);
							}

							m_mouseEnterAnim = (Storyboard)Plugin.Content.CreateFromXaml(xaml);
							// The text is stored only after parsing and the cast succeed.
							m_mouseEnterTemplate = value;
							
							// Each successful assignment adds the newly parsed storyboard to the
							// element's resources.
							Element.Resources.Add(m_mouseEnterAnim);
						}
						catch {
							Debug.Trace("MouseEnterTemplate_set failed");
						}
					}
					else {
						// Before initialization the text is only kept; Initialize performs the
						// substitution and the parse.
						m_mouseEnterTemplate = value;
					}
				}			
			}
		}
		
		/// <summary>
		/// Same rules as MouseEnterTemplate, for the leave storyboard.
		/// </summary>
		public string MouseLeaveTemplate {
			get {
				return m_mouseLeaveTemplate;
			}
			set {
				if (value != m_mouseLeaveTemplate) {
					if (IsInitialized) {
						try {
							// Interpolation
							string xaml = value;
							while (xaml.IndexOf("$targetname$") != -1) {
								xaml = xaml.Replace("$targetname$", Element.Name);
							}
							string name = GenerateName(Plugin);
							while (xaml.IndexOf("$name$") != -1) {
								xaml = xaml.Replace("$name$", name);
							}
							
							m_mouseLeaveAnim = (Storyboard)Plugin.Content.CreateFromXaml(xaml);
							m_mouseLeaveTemplate = value;
							
							Element.Resources.Add(m_mouseLeaveAnim);
						}
						catch {
							Debug.Trace("MouseLeaveTemplate_set failed");
						}
					}
					else {
						m_mouseLeaveTemplate = value;
					}
				}
			}
		}

		/// <summary>
		/// Same rules as MouseEnterTemplate, for the press storyboard.
		/// </summary>
		public string MouseDownTemplate {
			get {
				return m_mouseDownTemplate;
			}
			set {
				if (value != m_mouseDownTemplate) {
					if (IsInitialized) {
						try {
							// Interpolation
							string xaml = value;
							while (xaml.IndexOf("$targetname$") != -1) {
								xaml = xaml.Replace("$targetname$", Element.Name);
							}
							string name = GenerateName(Plugin);
							while (xaml.IndexOf("$name$") != -1) {
								xaml = xaml.Replace("$name$", name);
							}

							m_mouseDownAnim = (Storyboard)Plugin.Content.CreateFromXaml(xaml);
							m_mouseDownTemplate = value;
							
							Element.Resources.Add(m_mouseDownAnim);
						}
						catch {
							Debug.Trace("MouseDownTemplate_set failed");
						}
					}
					else {
						m_mouseDownTemplate = value;
					}
				}
			}
		}

		/// <summary>
		/// Same rules as MouseEnterTemplate, for the release storyboard.
		/// </summary>
		public string MouseUpTemplate {
			get {
				return m_mouseUpTemplate;
			}
			set {
				if (value != m_mouseUpTemplate) {
					if (IsInitialized) {
						try {
							// Interpolation
							string xaml = value;
							while (xaml.IndexOf("$targetname$") != -1) {
								xaml = xaml.Replace("$targetname$", Element.Name);
							}
							string name = GenerateName(Plugin);
							while (xaml.IndexOf("$name$") != -1) {
								xaml = xaml.Replace("$name$", name);
							}

							m_mouseUpAnim = (Storyboard)Plugin.Content.CreateFromXaml(xaml);
							m_mouseUpTemplate = value;
							
							Element.Resources.Add(m_mouseUpAnim);
						}
						catch {
							Debug.Trace("MouseDownTemplate_set failed");
						}
					}
					else {
						m_mouseUpTemplate = value;
					}
				}
			}
		}
		
		/// <summary>
		/// Read-only access for subclasses; ToggleButton plays the press and release storyboards
		/// through these to show its state.
		/// </summary>
		protected Storyboard MouseEnterAnim {
			get {
				return m_mouseEnterAnim;
			}
		}

		protected Storyboard MouseLeaveAnim {
			get {
				return m_mouseLeaveAnim;
			}
		}

		protected Storyboard MouseDownAnim {
			get {
				return m_mouseDownAnim;
			}
		}
		
		protected Storyboard MouseUpAnim {
			get { 
				return m_mouseUpAnim;
			}
		}

		/// <summary>
		/// Does nothing; all setup waits for Initialize.
		/// </summary>
		public Button()
		{
		}
		
		/// <summary>
		/// Handlers are removed with the same delegate instances that were added, so the stored
		/// references must stay unchanged until here.
		/// </summary>
		public override void Dispose()
		{
			m_mouseDownAnim = null;
			m_mouseEnterAnim = null;
			m_mouseLeaveAnim = null;
			m_mouseUpAnim = null;
			Element.RemoveEventListener(InputEvent.MouseEnter, m_mouseEnterHandler);
			Element.RemoveEventListener(InputEvent.MouseLeave, m_mouseLeaveHandler);
			Element.RemoveEventListener(InputEvent.MouseLeftButtonDown, m_mouseDownHandler);
			Element.RemoveEventListener(InputEvent.MouseLeftButtonUp, m_mouseUpHandler);
			m_mouseEnterHandler = null;
			m_mouseLeaveHandler = null;
			m_mouseDownHandler = null;
			m_mouseUpHandler = null;					
			// Runs last, after the listeners have been detached from Element.
			base.Dispose();
		}
		
		public override void Initialize()
		{
			base.Initialize();
			
			// Unset names default to the element name plus a suffix, for example "ok_mouseEnter".
			if (string.IsNullOrEmpty(m_mouseEnterName)) {
				m_mouseEnterName = ElementName + "_mouseEnter";
			}
			if (string.IsNullOrEmpty(m_mouseLeaveName)) {
				m_mouseLeaveName = ElementName + "_mouseLeave";
			}
			if (string.IsNullOrEmpty(m_mouseDownName)) {
				m_mouseDownName = ElementName + "_mouseDown";
			}
			if (string.IsNullOrEmpty(m_mouseUpName)) {
				m_mouseUpName = ElementName + "_mouseUp";
			}

			// Mouse down animation
			if (!string.IsNullOrEmpty(m_mouseDownTemplate)) {
				try {
					// Interpolation
					string xaml = m_mouseDownTemplate;
					while (xaml.IndexOf("$targetname$") != -1) {
						xaml = xaml.Replace("$targetname$", Element.Name);
					}
					// The same substitution as the template setters: one generated name shared by
					// every "$name$".
					string name = GenerateName(Plugin);
					while (xaml.IndexOf("$name$") != -1) {
						xaml = xaml.Replace("$name$", name);
					}
					
					m_mouseDownAnim = (Storyboard)Plugin.Content.CreateFromXaml(xaml);						
					Element.Resources.Add(m_mouseDownAnim);
				}
				catch {
					// On failure m_mouseDownAnim stays as it was, and the handlers skip playing it
					// when it is null.
					Debug.Trace("Button:Initialize: no animation for mouse down");				
				}			
			}
			else {
				try {
					m_mouseDownAnim = (Storyboard)Plugin.Content.FindName(m_mouseDownName);
				}
				catch {
					Debug.Trace("Button:Initialize: no animation for mouse down");
				}
			}
			
			// Mouse enter
		   	if (!string.IsNullOrEmpty(m_mouseEnterTemplate)) {
				try {
					// Interpolation
					string xaml = m_mouseEnterTemplate;
					while (xaml.IndexOf("$targetname$") != -1) {
						xaml = xaml.Replace("$targetname$", Element.Name);
					}
					string name = GenerateName(Plugin);
					while (xaml.IndexOf("$name$") != -1) {
						xaml = xaml.Replace("$name$", name);
					}
					
					m_mouseEnterAnim = (Storyboard)Plugin.Content.CreateFromXaml(xaml);						
					Element.Resources.Add(m_mouseEnterAnim);
				}
				catch {
					Debug.Trace("Button:Initialize: no animation for mouse enter");				
				}
			}
			else {
				try {
					m_mouseEnterAnim = (Storyboard)Plugin.Content.FindName(m_mouseEnterName);
				}
				catch {
					Debug.Trace("Button:Initialize: no animation for mouse enter");
				}
			}
			
			// Mouse leave			
		   	if (!string.IsNullOrEmpty(m_mouseLeaveTemplate)) {
				try {
					// Interpolation
					string xaml = m_mouseLeaveTemplate;
					while (xaml.IndexOf("$targetname$") != -1) {
						xaml = xaml.Replace("$targetname$", Element.Name);
					}
					string name = GenerateName(Plugin);
					while (xaml.IndexOf("$name$") != -1) {
						xaml = xaml.Replace("$name$", name);
					}
					
					m_mouseLeaveAnim = (Storyboard)Plugin.Content.CreateFromXaml(xaml);						
					Element.Resources.Add(m_mouseLeaveAnim);
				}
				catch {
					Debug.Trace("Button:Initialize: no animation for mouse leave");				
				}
			}
			else {
				try {
					m_mouseLeaveAnim = (Storyboard)Plugin.Content.FindName(m_mouseLeaveName);
				}
				catch {
					Debug.Trace("Button:Initialize: no animation for mouse leave");
				}				
			}

			// Mouse up
			if (!string.IsNullOrEmpty(m_mouseUpTemplate)) {
				try {
					// Interpolation
					string xaml = m_mouseUpTemplate;
					while (xaml.IndexOf("$targetname$") != -1) {
						xaml = xaml.Replace("$targetname$", Element.Name);
					}
					string name = GenerateName(Plugin);
					while (xaml.IndexOf("$name$") != -1) {
						xaml = xaml.Replace("$name$", name);
					}
					
					m_mouseUpAnim = (Storyboard)Plugin.Content.CreateFromXaml(xaml);						
					Element.Resources.Add(m_mouseUpAnim);
				}
				catch {
					Debug.Trace("Button:Initialize: no animation for mouse up");
				}
			}
			else {
				try {
					m_mouseUpAnim = (Storyboard)Plugin.Content.FindName(m_mouseUpName);
				}
				catch {
					Debug.Trace("Button:Initialize: no animation for mouse up");
				}
			}

			// Delegates are kept in fields so Dispose can detach the exact same instances.
			m_mouseEnterHandler = OnMouseEnter;
			m_mouseLeaveHandler = OnMouseLeave;
			m_mouseDownHandler = OnMouseDown;
			m_mouseUpHandler = OnMouseUp;
			// Listeners are attached only after all four storyboards are resolved, so no handler
			// runs before the lookups finish.
			Element.AddEventListener(InputEvent.MouseEnter, m_mouseEnterHandler);
			Element.AddEventListener(InputEvent.MouseLeave, m_mouseLeaveHandler);
			Element.AddEventListener(InputEvent.MouseLeftButtonDown, m_mouseDownHandler);
			Element.AddEventListener(InputEvent.MouseLeftButtonUp, m_mouseUpHandler);
		}
		
		/// <summary>
		/// The public setter lets a subclass clear the flag; ToggleButton's OnMouseUp reads both
		/// flags and resets this one.
		/// </summary>
		public bool IsMouseDown {
			get { return m_isMouseDown; }
			set { m_isMouseDown = value; }
		}

		public bool IsMouseInner {
			get { return m_isMouseInner; }
			set { m_isMouseInner = value; }
		}
		
		protected virtual void OnMouseEnter(object sender, MouseEventArgs args)
		{
			Debug.Trace("Enter");
			// Set before the branch so that a release after this entry counts as a click.
			m_isMouseInner = true;
			// If the button was pressed and the mouse moved away and came back on
			// the button, then we should execute the mouse down animation (as  if 
			// the mouse was captured)
			if (m_isMouseDown) {
				// While the button is still pressed, capture is taken again on re-entry.
				Element.CaptureMouse();
				if (m_mouseDownAnim) {					
					m_mouseDownAnim.Begin();
				}
			}
			// Otherwise execute the normal enter animation
			else {
				if (m_mouseEnterAnim) {
					m_mouseEnterAnim.Begin();
				}
			}
		}

		protected virtual void OnMouseLeave(object sender, MouseEventArgs args)
		{
			Debug.Trace("Leave");			
			// With the flag false, a release now plays the leave storyboard instead of raising
			// click.
			m_isMouseInner = false;
			// If it was pressed before, let's restore normal rendering
			if (m_isMouseDown) {
				if (m_mouseUpAnim) {
					m_mouseUpAnim.Begin();
				}
			}
			else {
				if (m_mouseLeaveAnim) {
					m_mouseLeaveAnim.Begin();
				}
			}
		}

		protected virtual void OnMouseDown(object sender, MouseEventArgs args)
		{
			Debug.Trace("Down");
			// Capturing makes the later release arrive at this element even when the pointer has
			// moved off it.
			Element.CaptureMouse();
			// Set after capture and before the storyboard, so OnMouseEnter and OnMouseLeave see
			// the press from now on.
			m_isMouseDown = true;
			if (m_mouseDownAnim) {
				m_mouseDownAnim.Begin();
			}
		}
		
		protected virtual void OnMouseUp(object sender, MouseEventArgs args) 
		{
			Debug.Trace("Up");
			// A release without a press on the button is no click
			if (!m_isMouseDown) {
				return;
			}
			// Always release the mouse
			Element.ReleaseMouseCapture();
			// If the mouse is still above the control
			if (m_isMouseInner) {
				// Trigger the click event
				EventHandler onClick = (EventHandler)Events.GetHandler("click");
				// Click handlers run before the release storyboard starts.
				if (onClick != null) {
					onClick(this, EventArgs.Empty);
				}	
				if (m_mouseUpAnim) {
					m_mouseUpAnim.Begin();
				}			
			}
			else {
				// The release happened outside the element, so no click is raised and the leave
				// storyboard restores the idle look.
				if (m_mouseLeaveAnim) {
					m_mouseLeaveAnim.Begin();
				}			
			}
			// Cleared last so the handlers above still see the press.
			m_isMouseDown = false;
		}

		/// <summary>
		/// Stores the handler under the "click" key of Events, the key OnMouseUp reads with
		/// GetHandler.
		/// </summary>
		public void add_click(EventHandler handler) {
			Events.AddHandler("click", handler);
		}
		
		/// <summary>
		/// Removes the handler from the same "click" entry that add_click uses.
		/// </summary>
		public void remove_click(EventHandler handler) {
			Events.RemoveHandler("click", handler);
		}		
	}
}
