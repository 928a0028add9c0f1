/*
 * Makes a UI element act as a button by listening for mouse enter, leave, left-button down and
 * left-button up, and playing an optional storyboard for each. A storyboard comes either from a
 * name resolved with FindName or from a XAML template whose placeholders are filled in and created
 * at runtime. Initialize fills in default names, resolves all four storyboards and then attaches
 * the listeners; after that, the property setters redo the lookup at once. The handlers share two
 * flags, pressed and pointer-inside: a press captures the mouse, and a release raises "click" only
 * if the pointer is still inside. Dispose removes the listeners with the delegates Initialize
 * stored.
 */
using System.Silverlight.Presentation;
using System.Silverlight.Presentation.Animation;

namespace GARRITRO
{
    /// <summary>
    /// A behavior that plays optional storyboards on mouse enter, leave, down and up, and raises
    /// "click" when a press is released while the pointer is still inside.
    /// </summary>
    public class Button : AgBehavior {
        /// <summary>
        /// Each animation can be given either by name, meaning an existing storyboard found with
        /// FindName, or by template, meaning XAML created at runtime. When a template is set, it
        /// takes precedence at Initialize.
        /// </summary>
        private string m_mouseEnterName;
        private string m_mouseLeaveName;
        private string m_mouseDownName;
        private string m_mouseUpName;

        private string m_mouseEnterTemplate;
        private string m_mouseLeaveTemplate;
        private string m_mouseDownTemplate;
        private string m_mouseUpTemplate;

        /// <summary>
        /// Resolved storyboards. Any of them can stay null when neither name nor template produced
        /// one, so every handler here and in ToggleButton checks for null before calling Begin.
        /// </summary>
        private Storyboard m_mouseEnterAnim;
        private Storyboard m_mouseLeaveAnim;
        private Storyboard m_mouseDownAnim;
        private Storyboard m_mouseUpAnim;

        /// <summary>
        /// These are null until Initialize creates them and null again after Dispose.
        /// </summary>
        private System.Silverlight.Presentation.MouseEventHandler m_mouseEnterHandler;
        private System.Silverlight.Presentation.MouseEventHandler m_mouseLeaveHandler;
        private System.Silverlight.Presentation.MouseEventHandler m_mouseDownHandler;
        private System.Silverlight.Presentation.MouseEventHandler m_mouseUpHandler;

        /// <summary>
        /// Set in OnMouseDown and cleared at the end of OnMouseUp; while it is true, enter and
        /// leave switch from the hover storyboards to the down and up storyboards.
        /// </summary>
        private bool m_isMouseDown;
        /// <summary>
        /// Set by OnMouseEnter and cleared by OnMouseLeave; OnMouseUp reads it to tell a completed
        /// click from a press released outside.
        /// </summary>
        private bool m_isMouseInner;

        public string MouseEnterAnimName {
            get { return m_mouseEnterName; }

            // Before Initialize, only the name is stored and Initialize resolves it. After
            // Initialize, the lookup runs at once. If it throws, the old name is kept.
            set {
                // Assigning the current name again does nothing, so no lookup is repeated.
                if (value != m_mouseEnterName) {
                    if (IsInitialized) {

                        try {
                            // The storyboard field is replaced before the name field, so the name
                            // changes only once FindName has returned without throwing.
                            m_mouseEnterAnim = (Storyboard) Plugin.Content.FindName(value);
                            m_mouseEnterName = value;
                        }
                        catch {
                            Sys.Debug.Trace("MouseEnterAnimName_set failed");
                        }
                    }
                    else {
                        // Here the name is only stored. Initialize looks it up only when no
                        // mouse-enter template is set, because a template wins over a name.
                        m_mouseEnterName = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same deferred-or-immediate pattern as MouseEnterAnimName, applied to the leave
        /// storyboard.
        /// </summary>
        public string MouseLeaveAnimName {
            get { return m_mouseLeaveName; }

            set {
                if (value != m_mouseLeaveName) {
                    if (IsInitialized) {

                        try {
                            m_mouseLeaveAnim = (Storyboard) Plugin.Content.FindName(value);
                            m_mouseLeaveName = value;
                        }
                        catch {
                            Sys.Debug.Trace("MouseLeaveAnimName_set failed");
                        }

                    }
                    else {
                        m_mouseLeaveName = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern, for the storyboard played on press and on re-entering while pressed.
        /// </summary>
        public string MouseDownAnimName {
            get { return m_mouseDownName; }

            set {
                if (value != m_mouseDownName) {
                    if (IsInitialized) {

                        try {

                            m_mouseDownAnim = (Storyboard) Plugin.Content.FindName(value);
                            m_mouseDownName = value;
                        } catch {
                            Sys.Debug.Trace("MouseDownAnimName_set failed");
                        }
                    }
                    else {
                        m_mouseDownName = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern, for the storyboard played on release inside and on leaving while pressed.
        /// </summary>
        public string MouseUpAnimName {
            get { return m_mouseUpName; }

            set {
                if (value != m_mouseUpName) {
                    if (IsInitialized) {
                        try {
                            m_mouseUpAnim = (Storyboard) Plugin.Content.FindName(value);
                            m_mouseUpName = value;
                        } catch {
                            Sys.Debug.Trace("MouseUpAnimName_set failed");
                        }

                    }
                    else {
                        m_mouseUpName = value;
                    }
                }
            }
        }


        /// <summary>
        /// A template is XAML in which "$targetname$" becomes the element's name and "$name$"
        /// becomes a freshly generated name, so each button gets its own storyboard.
        /// </summary>
        public string MouseEnterTemplate {
            get { return m_mouseEnterTemplate; }

            set {
                // Setting the same template text again does nothing, so no second storyboard is
                // created for an unchanged value.
                if (value != m_mouseEnterTemplate) {
                    if (IsInitialized) {

                        try {
                            var template = value;
                            // The replacement repeats until no placeholder remains, so every
                            // occurrence is substituted, not just the first.
                            while (template.IndexOf("$targetname$") != -1)
                            {
                                // Worked example: for an element named "ok", a fragment
                                // Storyboard.TargetName="$targetname$" becomes
                                // Storyboard.TargetName="ok", so the animation targets this
                                // button's own element.
                                template = template.Replace("$targetname$", Element.Name);
                            }

                            // One generated name is shared by all "$name$" occurrences in a single
                            // template.
                            var name = AgBehavior.GenerateName(Plugin);
                            while (template.IndexOf("$name$") != -1) 
                            {
                                template = template.Replace("$name$", name);
                            }
                            // The substituted text, not the raw template, is parsed. The result is
                            // used as a Storyboard, so the template's root is expected to be one.
                            m_mouseEnterAnim = (Storyboard) Plugin.Content.CreateFromXaml(template);

                            // The template is stored only if creation succeeds. On failure, the
                            // previous template stays, but the animation field may already have
                            // been reassigned.
                            m_mouseEnterTemplate = value;
                            // The created storyboard is added to the element's resources, which
                            // attaches it to the tree. Setting the template again adds another
                            // storyboard without removing the earlier one.
                            Element.Resources.Add(m_mouseEnterAnim);
                        } catch {
                            Sys.Debug.Trace("MouseEnterTemplate_set failed");
                        }

                    }
                    else {
                        // Before Initialize the raw template is kept unprocessed. Placeholder
                        // substitution and creation happen in Initialize, which then ignores
                        // MouseEnterAnimName.
                        m_mouseEnterTemplate = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same substitution, creation and resource registration as MouseEnterTemplate, for the
        /// leave storyboard.
        /// </summary>
        public string MouseLeaveTemplate {
            get { return m_mouseLeaveTemplate; }

            set {
                if (value != m_mouseLeaveTemplate) {
                    if (IsInitialized) {

                        try {
                            var template = value;
                            while (template.IndexOf("$targetname$") != -1) 
                            {
                                template = template.Replace("$targetname$", Element.Name);
                            }

                            var name = AgBehavior.GenerateName(Plugin);
                            while (template.IndexOf("$name$") != -1) 
                            {
                                template = template.Replace("$name$", name);
                            }
                            // Each call generates a fresh "$name$" value, so the storyboard
                            // created here gets a newly generated name rather than reusing an
                            // earlier one.
                            m_mouseLeaveAnim = (Storyboard) Plugin.Content.CreateFromXaml(template);

                            m_mouseLeaveTemplate = value;
                            Element.Resources.Add(m_mouseLeaveAnim);
                        } catch {
                            Sys.Debug.Trace("MouseLeaveTemplate_set failed");
                        }
                    }
                    else {
                        m_mouseLeaveTemplate = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as MouseEnterTemplate, for the press storyboard.
        /// </summary>
        public string MouseDownTemplate {
            get { return m_mouseDownTemplate; }

            set {
                if (value != m_mouseDownTemplate) {
                    if (IsInitialized) {
                        try {
                            var template = value;
                            while (template.IndexOf("$targetname$") != -1) 
                            {
                                template = template.Replace("$targetname$", Element.Name);
                            }

                            var name = AgBehavior.GenerateName(Plugin);
                            while (template.IndexOf("$name$") != -1) 
                            {
                                template = template.Replace("$name$", name);
                            }
                            m_mouseDownAnim = (Storyboard) Plugin.Content.CreateFromXaml(template);

                            m_mouseDownTemplate = value;
                            Element.Resources.Add(m_mouseDownAnim);
                        } catch {
                            Sys.Debug.Trace("MouseDownTemplate_set failed");
                        }
                    }
                    else {
                        m_mouseDownTemplate = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as MouseEnterTemplate, for the release storyboard.
        /// </summary>
        public string MouseUpTemplate {
            get { return m_mouseUpTemplate; }

            set {
                if (value != m_mouseUpTemplate) {
                    if (IsInitialized) {

                        try {
                            var template = value;
                            while (template.IndexOf("$targetname$") != -1) 
                            {
                                template = template.Replace("$targetname$", Element.Name);
                            }

                            var name = AgBehavior.GenerateName(Plugin);
                            while (template.IndexOf("$name$") != -1) 
                            {
                                template = template.Replace("$name$", name);
                            }
                            m_mouseUpAnim = (Storyboard) Plugin.Content.CreateFromXaml(template);

                            m_mouseUpTemplate = value;
                            Element.Resources.Add(m_mouseUpAnim);
                        } catch {
                            Sys.Debug.Trace("MouseDownTemplate_set failed");
                        }

                    }
                    else {
                        m_mouseUpTemplate = value;
                    }
                }
            }
        }

        /// <summary>
        /// Read-only views for subclasses. ToggleButton uses the down, up and leave storyboards
        /// through these, because the fields are private.
        /// </summary>
        protected Storyboard MouseEnterAnim {
            get { return m_mouseEnterAnim; }
        }


        protected Storyboard MouseLeaveAnim {
            get { return m_mouseLeaveAnim; }
        }

        protected Storyboard MouseDownAnim {
            get { return m_mouseDownAnim; }
        }

        protected Storyboard MouseUpAnim {
            get { return m_mouseUpAnim; }
        }

        /// <summary>
        /// The shown callers assign Plugin and Element after construction and before calling
        /// Initialize, which uses both.
        /// </summary>
        public Button() { }

        /// <summary>
        /// The listeners are removed with the same delegate instances Initialize added, so this
        /// must run only after Initialize.
        /// </summary>
        public override void Dispose() {
            // Only the references are dropped. Storyboards added to Element.Resources are not
            // removed here.
            m_mouseDownAnim = null;
            m_mouseEnterAnim = null;
            m_mouseLeaveAnim = null;
            m_mouseUpAnim = null;

            // The four event kinds match those attached in Initialize one to one, so no listener
            // from this behavior stays on the element.
            Element.RemoveEventListener(InputEvent.MouseEnter, m_mouseEnterHandler);
            Element.RemoveEventListener(InputEvent.MouseLeave, m_mouseLeaveHandler);
            Element.RemoveEventListener(InputEvent.MouseLeftButtonDown, m_mouseDownHandler);
            Element.RemoveEventListener(InputEvent.MouseLeftButtonUp, m_mouseUpHandler);

            m_mouseEnterHandler = null;
            m_mouseLeaveHandler = null;
            m_mouseDownHandler = null;
            m_mouseUpHandler = null;

            // Base disposal comes last, after Element has been used to detach the listeners.
            base.Dispose();
        }

        /// <summary>
        /// Unset names default to the element name plus a suffix. For example, an element named
        /// "ok" looks for "ok_mouseDown".
        /// </summary>
        public override void Initialize() {
            // Base setup runs before anything below reads Element, ElementName or Plugin.
            base.Initialize();

            // An empty string counts as unset, the same as null, so an explicitly empty name is
            // also replaced by the default.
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

            // Failures are only traced, so a button with no matching storyboard still works, just
            // without that animation.
            if (!string.IsNullOrEmpty(m_mouseDownTemplate)) {
                try
                {
                    // The stored template is still raw, because the setters do no substitution
                    // before initialization.
                    var template = m_mouseDownTemplate;
                    while (template.IndexOf("$targetname$") != -1) 
                    {
                        template = template.Replace("$targetname$", Element.Name);
                    }

                    var name = AgBehavior.GenerateName(Plugin);
                    while (template.IndexOf("$name$") != -1) 
                    {
                        template = template.Replace("$name$", name);
                    }
                    m_mouseDownAnim = (Storyboard)Plugin.Content.CreateFromXaml(template);
                    // If any step above throws, this line is skipped and the field keeps its
                    // previous value, which is null on a first Initialize.
                    Element.Resources.Add(m_mouseDownAnim);
                } 
                catch {
                    Sys.Debug.Trace("Button:Initialize: no animation for mouse down");
                }
            } else {
                try {
                    // The name here is either the one assigned through MouseDownAnimName or the
                    // default filled in above.
                    m_mouseDownAnim = (Storyboard) Plugin.Content.FindName(m_mouseDownName);
                }
                catch {
                    Sys.Debug.Trace("Button:Initialize: no animation for mouse down");
                }
            }



            // Enter, leave and up follow the same template-or-name choice as mouse down. Each
            // block writes only its own storyboard field.
            if (!string.IsNullOrEmpty(m_mouseEnterTemplate)) {
                try {
                    var template = m_mouseEnterTemplate;
                    while (template.IndexOf("$targetname$") != -1) 
                    {
                        template = template.Replace("$targetname$", Element.Name);
                    }

                    var name = AgBehavior.GenerateName(Plugin);
                    while (template.IndexOf("$name$") != -1) 
                    {
                        template = template.Replace("$name$", name);
                    }
                    
                    m_mouseEnterAnim = (Storyboard)Plugin.Content.CreateFromXaml(template);
                    Element.Resources.Add(m_mouseEnterAnim);

                } catch {
                    Sys.Debug.Trace("Button:Initialize: no animation for mouse enter");
                }
            } else {
                try {
                    // A name set through MouseEnterAnimName before Initialize is resolved here and
                    // not in the setter.
                    m_mouseEnterAnim = (Storyboard) Plugin.Content.FindName(m_mouseEnterName);
                }
                catch {
                    Sys.Debug.Trace("Button:Initialize: no animation for mouse enter");
                }
            }

            if (!string.IsNullOrEmpty(m_mouseLeaveTemplate)) {
                try {
                    var template = m_mouseLeaveTemplate;
                    while (template.IndexOf("$targetname$") != -1) 
                    {
                        template = template.Replace("$targetname$", Element.Name);
                    }

                    var name = AgBehavior.GenerateName(Plugin);
                    while (template.IndexOf("$name$") != -1) 
                    {
                        template = template.Replace("$name$", name);
                    }
                    m_mouseLeaveAnim = (Storyboard)Plugin.Content.CreateFromXaml(template);
                    Element.Resources.Add(m_mouseLeaveAnim);

                } catch {
                    Sys.Debug.Trace("Button:Initialize: no animation for mouse leave");
                }
            } else {
                try {
                    // If this lookup throws, the leave storyboard stays null, so leaving and
                    // releasing outside show no animation.
                    m_mouseLeaveAnim = (Storyboard) Plugin.Content.FindName(m_mouseLeaveName);
                }
                catch {
                    Sys.Debug.Trace("Button:Initialize: no animation for mouse leave");
                }
            }


            if (!string.IsNullOrEmpty(m_mouseUpTemplate)) {
                try {
                    var template = m_mouseUpTemplate;

                    while (template.IndexOf("$targetname$") != -1) 
                    {
                        template = template.Replace("$targetname$", Element.Name);
                    }

                    var name = AgBehavior.GenerateName(Plugin);
                    while (template.IndexOf("$name$") != -1) 
                    {
                        template = template.Replace("$name$", name);
                    }
                    m_mouseUpAnim = (Storyboard)Plugin.Content.CreateFromXaml(template);
                    Element.Resources.Add(m_mouseUpAnim);

                } catch {
                    Sys.Debug.Trace("Button:Initialize: no animation for mouse up");
                }
            } else {
                try {
                    // The up storyboard found here is also played by ToggleButton when it becomes
                    // unpushed.
                    m_mouseUpAnim = (Storyboard) Plugin.Content.FindName(m_mouseUpName);
                }
                catch {
                    Sys.Debug.Trace("Button:Initialize: no animation for mouse up");
                }
            }

            // The delegates are kept in fields so Dispose can remove exactly these listeners.
            m_mouseEnterHandler = new MouseEventHandler(this.OnMouseEnter);
            m_mouseLeaveHandler = new MouseEventHandler(this.OnMouseLeave);
            m_mouseDownHandler = new MouseEventHandler(this.OnMouseDown);
            m_mouseUpHandler = new MouseEventHandler(this.OnMouseUp);

            // Listeners are attached only after all four storyboard fields are settled, so no
            // handler can run before its lookup has been attempted.
            Element.AddEventListener(InputEvent.MouseEnter, m_mouseEnterHandler);
            Element.AddEventListener(InputEvent.MouseLeave, m_mouseLeaveHandler);
            Element.AddEventListener(InputEvent.MouseLeftButtonDown, m_mouseDownHandler);
            Element.AddEventListener(InputEvent.MouseLeftButtonUp, m_mouseUpHandler);
        }

        /// <summary>
        /// Public setter, so a subclass can clear the pressed state. ToggleButton's own OnMouseUp
        /// does this, because it cannot reach the private field.
        /// </summary>
        public bool IsMouseDown {
            get { return m_isMouseDown; }

            set { m_isMouseDown = value; }
        }

        /// <summary>
        /// ToggleButton reads this in its OnMouseUp to choose between click and cancel.
        /// </summary>
        public bool IsMouseInner {
            get { return m_isMouseInner; }

            set { m_isMouseInner = value; }
        }

        /// <summary>
        /// Re-entering while the mouse is still held replays the down animation and captures the
        /// mouse again.
        /// </summary>
        protected virtual void OnMouseEnter(object sender, System.Silverlight.Presentation.MouseEventArgs args) {
            Sys.Debug.Trace("Enter");
            // The flag is set before the animation choice, so the pointer counts as inside even if
            // Begin throws.
            m_isMouseInner = true;

            // Trace: press inside, drag out, drag back in with the button held. This branch
            // replays the down storyboard instead of the enter storyboard.
            if (m_isMouseDown) {
                Element.CaptureMouse();
                if (m_mouseDownAnim != null) {
                    m_mouseDownAnim.Begin();
                }
            }
            else if (m_mouseEnterAnim != null) {
                m_mouseEnterAnim.Begin();
            }
        }

        /// <summary>
        /// Leaving while the mouse is pressed plays the up animation, so the button looks released
        /// until it is re-entered.
        /// </summary>
        protected virtual void OnMouseLeave(object sender, System.Silverlight.Presentation.MouseEventArgs args) {
            Sys.Debug.Trace("Leave");
            // Cleared first, so a release that follows this leave is treated as outside and raises
            // no click.
            m_isMouseInner = false;

            // Trace: press inside, then leave while holding. The up storyboard plays here, and the
            // later release goes to the else branch in OnMouseUp, which plays the leave
            // storyboard.
            if (m_isMouseDown) {
                if (m_mouseUpAnim != null) {
                    m_mouseUpAnim.Begin();
                }
            }
            else if (m_mouseLeaveAnim != null) {
                m_mouseLeaveAnim.Begin();
            }
        }

        protected virtual void OnMouseDown(object sender, System.Silverlight.Presentation.MouseEventArgs args) {
            Sys.Debug.Trace("Down");
            // Capturing the mouse ensures MouseUp arrives here even when the pointer is released
            // outside the element.
            Element.CaptureMouse();
            // Stays true until the end of OnMouseUp; enter and leave consult it meanwhile.
            m_isMouseDown = true;

            if (m_mouseDownAnim != null) {
                // Re-pressing while the down storyboard is running calls Begin again on the same
                // storyboard.
                m_mouseDownAnim.Begin();
            }
        }

        protected virtual void OnMouseUp(object sender, System.Silverlight.Presentation.MouseEventArgs args) {
            Sys.Debug.Trace("Up");
            // A release without a press on the button is no click.
            if (!m_isMouseDown) {
                // Without this early return, a release on an element that was never pressed would
                // release capture and could raise a click.
                return;
            }
            // Capture is released before "click" is raised, so click handlers run without this
            // element holding the mouse.
            Element.ReleaseMouseCapture();

            // A click is raised only if the release happens inside; releasing outside cancels it.
            if (m_isMouseInner) {
                // Handlers added with add_click are stored under this same "click" key.
                RaiseEvent("click");
                
                if (m_mouseUpAnim != null) {
                    // On a completed click the up storyboard plays after the click handlers have
                    // returned.
                    m_mouseUpAnim.Begin();
                }
            } else {
                // Released outside: the leave storyboard plays, as when the pointer leaves an
                // unpressed button, and no click is raised.
                if (m_mouseLeaveAnim != null) {
                    m_mouseLeaveAnim.Begin();
                }
            }
            // The pressed flag is cleared last, after the click handlers have run.
            m_isMouseDown = false;
        }

        /// <summary>
        /// Adds a handler to the base event list under "click". The key must match the string
        /// raised in OnMouseUp.
        /// </summary>
        public void add_click(Sys.EventHandler handler) {
            Events.AddHandler("click", handler);
        }

        /// <summary>
        /// Removes a handler registered under the same "click" key.
        /// </summary>
        public void remove_click(Sys.EventHandler handler) {
            Events.RemoveHandler("click", handler);
        }

    }
}
