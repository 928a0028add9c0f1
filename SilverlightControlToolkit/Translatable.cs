/*
 * Moves the attached element by placing a TranslateTransform on it and exposing its X and Y
 * offsets as properties that raise change events. Initialize must run first: it creates the
 * transform and sets it as the element's RenderTransform, and both properties read and write that
 * transform. Subscribers are kept in the inherited Events list under the keys "translateXChanged"
 * and "translateYChanged", which the setters look up when a value changes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Silverlight.Presentation;

namespace SilverlightControlToolkit
{
    /// <summary>
    /// Translatable AgBehavior
    /// </summary>
    [IgnoreNamespace()]
    [ScriptName("Translatable")]
    public class Translatable : AgBehavior
    {

#region Events

        /// <summary>
        /// Raised when TranslateX changes.
        /// </summary>
        public event Sys.EventHandler TranslateXChanged
        {
            add
            {
                // The key must match the one the TranslateX setter passes to GetHandler, or
                // handlers added here are never called.
                Events.AddHandler("translateXChanged", value);
            }
            remove
            {
                Events.RemoveHandler("translateXChanged", value);
            }
        }


        /// <summary>
        /// Stays null until Initialize runs, so TranslateX and TranslateY can only be used after
        /// it.
        /// </summary>
        private TranslateTransform m_translateTransform;

        /// <summary>
        /// X offset of the translate transform. Value is in pixels.
        /// </summary>
        public double TranslateX
        {
            get {
                return m_translateTransform.X;
            }

            set {
                // An equal value is ignored and raises no event; for example, setting 10 when X is
                // already 10 does nothing.
                if (m_translateTransform.X != value)
                {
                    m_translateTransform.X = value;

                    // GetHandler gives null when nobody has subscribed, so the event is only
                    // raised when a handler exists.
                    Sys.EventHandler translateXChanged = Events.GetHandler("translateXChanged") as Sys.EventHandler;
                    if (translateXChanged != null)
                    {
                        translateXChanged(this, Sys.EventArgs.Empty);
                    }
                }
            }
        }


        /// <summary>
        /// Raised when TranslateY changes.
        /// </summary>
        public event Sys.EventHandler TranslateYChanged
        {
            add
            {
                Events.AddHandler("translateYChanged", value);
            }
            remove
            {
                Events.RemoveHandler("translateYChanged", value);
            }
        }

        /// <summary>
        /// Y offset of the translate transform. Value is in pixels.
        /// </summary>
        public double TranslateY
        {
            get
            {
                return m_translateTransform.Y;
            }

            set
            {
                // As with X, only a real change updates the transform and raises
                // TranslateYChanged.
                if (m_translateTransform.Y != value)
                {
                    m_translateTransform.Y = value;

                    Sys.EventHandler translateYChanged = Events.GetHandler("translateYChanged") as Sys.EventHandler;
                    if (translateYChanged != null)
                    {
                        translateYChanged(this, Sys.EventArgs.Empty);
                    }
                }
            }
        }

#endregion

#region Overrides

        public override void Initialize()
        {
            base.Initialize();

            // Apply a TranslateTransform to the Element.
            m_translateTransform = Plugin.Content.CreateFromXaml("<TranslateTransform xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" />") as TranslateTransform;
            // Replaces any RenderTransform the element already had.
            Element.RenderTransform = m_translateTransform;
        }

#endregion
    }
}
