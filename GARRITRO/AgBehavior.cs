/*
 * Gives Silverlight elements script-side behaviors that carry named values, size and position
 * accessors, and change events raised by name through the component's event list. AgComponent
 * keeps a plugin reference, which Initialize requires, and a dictionary of named values whose
 * changes raise namedValueChanged. AgBehavior binds itself to one UIElement and, on Initialize,
 * records the element and behavior in a static registry shared by every behavior; a second
 * behavior on the same element is grouped with the first under a MultiBehavior. While a behavior
 * belongs to a MultiBehavior, its change events are raised on that MultiBehavior instead of on
 * itself. Translatable gives its element a TranslateTransform once initialized.
 */
using System;
using System.Silverlight;
using System.Silverlight.Presentation;
using Sys;
using System.Collections;

namespace GARRITRO
{
    /*
    AgBehavior as a base class for other behaviors doing common
    functions such as:

     * Has a reference to the Xaml markup element
     * Has common properties like size , position, etc.
     */
    public class AgComponent:Component
    {
        Dictionary m_namedValues = new Dictionary();
        SilverlightControl m_plugin;

        public virtual void RaiseEvent(String name)
        {
            // Handlers are stored in the component's Events list under the event name, so the
            // string must match the one used by the add_ method, e.g. "widthChanged"; with no
            // subscribers nothing is invoked.
            EventHandler h = (EventHandler) this.Events.GetHandler(name);
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
        }

        public object GetNamedValue(String name)
        {
            return m_namedValues[name];
        }

        public void SetNamedValue(String name, object value)
        {
            // Setting a value equal to the current one by Equals does nothing and raises no event;
            // e.g. setting 5 twice in a row notifies once.
            if (!Equals(m_namedValues[name], value))
            {
                object oldValue = m_namedValues[name];
                m_namedValues[name] = value;
                OnNamedValueChanged(name, oldValue, value);
            }
        }

        protected virtual void OnNamedValueChanged(String name, object oldValue, object newValue)
        {
            // All named values share the single "namedValueChanged" event, so handlers tell them
            // apart through e.Name.
            NamedValueChangedEventHandler h = (NamedValueChangedEventHandler) this.Events.GetHandler("namedValueChanged");
		    if (h != null)
		    {
			    NamedValueChangedEventArgs e = new NamedValueChangedEventArgs();
			    e.Name = name;
			    e.OldValue = oldValue;
			    e.NewValue = newValue;
			    h(this, e);
            }
        }
    
        public void add_namedValueChanged(NamedValueChangedEventHandler handler) 
        { 
	        this.Events.AddHandler("namedValueChanged", handler);
        }

        public void remove_namedValueChanged(NamedValueChangedEventHandler handler) 
        { 
	        this.Events.RemoveHandler("namedValueChanged", handler);
        }

        public AgComponent()
        {
        }

        public SilverlightControl Plugin 
        {
            get 
            {
                return m_plugin;
            }
            set
            {
                m_plugin = value;
            }
        }
    
        public override void Initialize()
        {
            base.Initialize();
            // Base initialization runs first and then a missing Plugin makes Initialize throw, so
            // Plugin must be assigned before Initialize is called.
            if (!m_plugin)
            {
                throw Exception.InvalidOperation(@"AgComponent Plugin property not set.");
            }
        }
    }

    public class AgBehavior: AgComponent
    {
        /// <summary>
        /// Set when this behavior is grouped with others on the same element; the size and
        /// translate setters then raise their events on it instead of on this behavior.
        /// </summary>
        MultiBehavior m_multiBehavior;
        UIElement m_element;
        /// <summary>
        /// Counter shared by every GenerateName call, so each generated name gets a higher suffix
        /// than the one before.
        /// </summary>
        static int s_lastGenerated = 0;
        /// <summary>
        /// Registry of UIElementBehaviorEntry records pairing an element with its behavior; it is
        /// created in the first Initialize, so the static lookups expect some behavior to have been
        /// initialized already.
        /// </summary>
        static ArrayList s_behaviors;
    
        public MultiBehavior MultiBehavior 
        {
            get 
            {
                return m_multiBehavior;
            }
            set
            {
                m_multiBehavior = value;
            }
        }
    
        public Double Width
        {
            get
            {
                // If reading the element as a TextBlock's ActualWidth throws, the element's
                // declared Width is returned instead.
                try
                {
                    return ((TextBlock) Element).ActualWidth;
                }
                catch
                {
                }
                return m_element.Width;
            }
            set
            {
                // The event fires only on an actual change and goes to the MultiBehavior when
                // grouped, so subscribers to a grouped behavior must listen on the group.
                if (m_element.Width != value)
                {
                    m_element.Width = value;
                    if (MultiBehavior != null)
                    {
                        MultiBehavior.RaiseEvent("widthChanged");
                    }
                    else
                    {
                        RaiseEvent("widthChanged");
                    }
                }
            }
        }
   
         public void add_widthChanged(EventHandler handler) 
        { 
	        this.Events.AddHandler("widthChanged", handler);
        }

        public void remove_widthChanged(EventHandler handler) 
        { 
	        this.Events.RemoveHandler("widthChanged", handler);
        }
        
        public Double Left
        {
            get
            {
                // Reads the Canvas.Left attached property, so the position is relative to the
                // parent Canvas.
                return (Double) Element.GetValue("Canvas.Left");
            }
            set
            {
                Element.SetValue("Canvas.Left", value);
            }
        }
       
        public Double Top
        {
            get
            {
       	        return (Double) Element.GetValue("Canvas.Top");
            } 
            set
            {
                Element.SetValue("Canvas.Top", value);
            }
        }
     
        public Double Height
        {
            get
            {
                // Same fallback as Width: TextBlock ActualHeight first, the declared Height if
                // that throws.
                try
                {
                    return ((TextBlock) Element).ActualHeight;
                }
                catch
                {
                }
                return m_element.Height;
            }
            set
            {
                if (m_element.Height != value)
                {
                    m_element.Height = value;
                    if (MultiBehavior != null)
                    {
                        MultiBehavior.RaiseEvent("heightChanged");
                    }
                    else
                    {
                        RaiseEvent("heightChanged");
                    }
                }
            }
        }
    
        public void add_heightChanged(EventHandler handler) 
        { 
	        this.Events.AddHandler("heightChanged", handler);
        }

        public void remove_heightChanged(EventHandler handler) 
        { 
	        this.Events.RemoveHandler("heightChanged", handler);
        }
    
        public String ElementName 
        {
            get 
            {
                return Element.Name;
            }
        }
  
        public UIElement Element
        {
            get
            {
                return m_element;
            }
            set
            {
                m_element = value;
            }
        }

        /// <summary>
        /// Adds a counter to a fixed prefix and recurses past any name FindName resolves; a name is
        /// kept once the lookup throws or returns null.
        /// </summary>
        public static String GenerateName(SilverlightControl plugin)
        {
            // Pre-increment makes the first name end in 1, e.g. "__sct_generated_1"; if FindName
            // resolves it, the recursive call tries 2, and so on.
            String generatedName = "__sct_generated_" + ++s_lastGenerated;
            try
            {
                return (plugin.Content.FindName(generatedName) == null) ? generatedName : GenerateName(plugin);
            }
            catch
            {
                return generatedName;
            }
        }
    
        public AgBehavior()
        {
        }

        public override void Initialize()
        {
            if (!s_behaviors)
            {
                s_behaviors = new ArrayList();
            }
            // The element must be set before Initialize; Plugin is checked afterwards by
            // AgComponent.Initialize.
            if (!m_element)
            {
                throw Exception.InvalidOperation(@"The behavior host element is null");
            }
            UIElementBehaviorEntry uie = null;
            // A MultiBehavior skips the lookup and registers its own entry, since it is created
            // below to take over an element that already holds a behavior.
            if (this.GetType() != typeof(MultiBehavior))
            {
                uie = GetBehaviorFor(Element);
            }
            // First behavior on this element: it becomes the element's registered behavior.
            if (uie == null)
            {
                uie = new UIElementBehaviorEntry();
                uie.Element = Element;
                uie.Behavior = this;
                ArrayList.Add(s_behaviors, uie);
            }
            else
            {
                // A further behavior on the element joins an existing group; otherwise the
                // existing behavior and this one are wrapped in a new MultiBehavior with the same
                // plugin and element, and its Initialize registers it.
                AgBehavior existingBehavior = uie.Behavior;
                if (existingBehavior.GetType() == typeof(MultiBehavior))
                {
                    ((MultiBehavior) existingBehavior).AddBehavior(this);
                }
                else
                {
                    MultiBehavior mult = new MultiBehavior();
                    mult.Plugin = Plugin;
                    mult.Element = Element;
                    mult.AddBehavior(existingBehavior);
                    mult.AddBehavior(this);
                    mult.Initialize();
                }
            }
            // AgComponent.Initialize runs last, so the Plugin check comes after registration.
            base.Initialize();
        }
    
        public override void Dispose()
        {
            // A grouped behavior leaves its group; an ungrouped one drops the registry entry found
            // for its element.
            if (MultiBehavior != null)
            {
                MultiBehavior.RemoveBehavior(this);
            }
            else
            {
                UIElementBehaviorEntry uie = GetBehaviorFor(Element);
                if (uie != null)
                {
                    ArrayList.Remove(s_behaviors, uie);
                }
            }
            base.Dispose();
        }
    
        public static AgBehavior FindBehaviorByUIElement(UIElement element)
        { 
		    UIElementBehaviorEntry uie = GetBehaviorFor(element);
		    if (uie != null)
		    {
			    return uie.Behavior;
		    }
		    return null;
        }
    
        public static UIElementBehaviorEntry GetBehaviorFor(UIElement elem)
        {
            // Linear search comparing elements with Equals; the first matching entry wins, and
            // null means no behavior is registered for the element.
            for (int i = 0; i < s_behaviors.Length; ++i)
            {
                if (((UIElementBehaviorEntry) s_behaviors[i]).Element.Equals(elem))
                {
                    return (UIElementBehaviorEntry) s_behaviors[i];
                }
            }
            return null;
        }
    }

    public class Translatable : AgBehavior
    {
        TranslateTransform m_translateTransform;

        public Double TranslateX 
        {
            get 
            {
                return m_translateTransform.X;
            }
            set
            {
                if (m_translateTransform.X != value)
                {
                    m_translateTransform.X = value;
                    if (MultiBehavior != null)
                    {
                        MultiBehavior.RaiseEvent("translateXChanged");
                    }
                    else
                    {
                        RaiseEvent("translateXChanged");
                    }
                }
            }
        }

        public void add_translateXChanged(EventHandler handler) 
        { 
	        this.Events.AddHandler("translateXChanged", handler);
        }

        public void remove_translateXChanged(EventHandler handler) 
        { 
	        this.Events.RemoveHandler("translateXChanged", handler);
        }

        public Double TranslateY 
        {
            get 
            {
                return m_translateTransform.Y;
            }
            set
            {
                if (m_translateTransform.Y != value)
                {
                    m_translateTransform.Y = value;
                    if (MultiBehavior != null)
                    {
                        MultiBehavior.RaiseEvent("translateYChanged");
                    }
                    else
                    {
                        RaiseEvent("translateYChanged");
                    }
                }
            }
        }

        public void add_translateYChanged(EventHandler handler) 
        { 
	        this.Events.AddHandler("translateYChanged", handler);
        }

        public void remove_translateYChanged(EventHandler handler) 
        { 
	        this.Events.RemoveHandler("translateYChanged", handler);
        }

        public override void Initialize()
        {
            base.Initialize();
            // Base initialization runs first, so the element and plugin checks apply before the
            // transform is built from XAML.
            m_translateTransform = (TranslateTransform) Plugin.Content.CreateFromXaml(@"<TranslateTransform xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' />");
            // Replaces the element's RenderTransform; TranslateX and TranslateY read and write
            // this transform, so they need Initialize to have run.
            Element.RenderTransform = m_translateTransform;
        }
    }
}
